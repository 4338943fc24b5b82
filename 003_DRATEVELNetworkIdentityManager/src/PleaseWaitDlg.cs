/*
 * A small fixed dialog with two labels: a bold task line and a sub-step line, both set through the
 * string properties.
 */
using System.Drawing;
using System.Windows.Forms;

namespace DRATEVEL.NetworkIdentityManager
{
	/// <summary>
	/// "Please wait" window showing the task being done and its current step.
	/// </summary>
	public class PleaseWaitDlg : Form
	{
		private Label _currentTaskLabel;
		private Label _currentSubTaskLabel;

		public string CurrentTaskLabel
		{
			get { return _currentTaskLabel.Text; }
			set { _currentTaskLabel.Text = value; }
		}

		public string CurrentSubTaskLabel
		{
			get { return _currentSubTaskLabel.Text; }
			set { _currentSubTaskLabel.Text = value; }
		}

		public PleaseWaitDlg()
		{
			_currentTaskLabel = new Label();
			_currentTaskLabel.Name = "currentTaskLabel";
			_currentTaskLabel.Font = new Font(Font, FontStyle.Bold);
			// With 12-pixel margins, each 376-pixel label fits the 400-pixel client width: 12 +
			// 376 = 388 leaves 12 on the right.
			_currentTaskLabel.SetBounds(12, 12, 376, 20);
			_currentSubTaskLabel = new Label();
			_currentSubTaskLabel.Name = "currentSubTaskLabel";
			// Long sub-step text is cut with an ellipsis instead of running past the label.
			_currentSubTaskLabel.AutoEllipsis = true;
			_currentSubTaskLabel.SetBounds(12, 40, 376, 20);
			Controls.Add(_currentTaskLabel);
			Controls.Add(_currentSubTaskLabel);
			ClientSize = new Size(400, 72);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			// With no control box, the user cannot close the dialog from its title bar, so the
			// code that shows it must close it.
			ControlBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterScreen;
			Text = i18n.GetText("Please wait...");
		}
	}
}
