using System;
using System.Windows.Forms;

namespace DRATEVEL.NetworkIdentityManager
{
	/// <summary>
	/// The main window: the panel listing this machine's accounts, which sizes the window to end
	/// at its bottom edge.
	/// </summary>
	public class MainForm : Form
	{
		private ActiveDirectoryPanel _activeDirectoryPanel;

		public MainForm()
		{
			_activeDirectoryPanel = new ActiveDirectoryPanel();
			_activeDirectoryPanel.Name = "activeDirectoryPanel";
			Controls.Add(_activeDirectoryPanel);
			FormBorderStyle = FormBorderStyle.FixedSingle;
			MaximizeBox = false;
			Text = "DRATEVEL Network Identity Manager";
			Load += new EventHandler(MainForm_Load);
		}

		private void MainForm_Load(object sender, EventArgs e)
		{
			_activeDirectoryPanel.LoadSecurityGroups();
			_activeDirectoryPanel.InitializeDirectoryTree();
		}
	}
}
