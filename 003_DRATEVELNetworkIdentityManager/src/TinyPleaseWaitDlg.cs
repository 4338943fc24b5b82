using System.Drawing;
using System.Windows.Forms;

namespace DRATEVEL.NetworkIdentityManager
{
	/// <summary>
	/// Small "please wait" box shown over the main window during short tasks.
	/// </summary>
	public class TinyPleaseWaitDlg : Form
	{
		public TinyPleaseWaitDlg()
		{
			Label label = new Label();
			label.Text = i18n.GetText("Please wait...");
			label.TextAlign = ContentAlignment.MiddleCenter;
			label.Dock = DockStyle.Fill;
			Controls.Add(label);
			ClientSize = new Size(160, 40);
			FormBorderStyle = FormBorderStyle.FixedSingle;
			ControlBox = false;
			ShowInTaskbar = false;
		}
	}
}
