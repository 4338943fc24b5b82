using System.Drawing;
using System.Windows.Forms;

namespace DRATEVEL.NetworkIdentityManager
{
	/// <summary>
	/// One row of the user list: the account's name and, on the right, the name of the security
	/// group the account uses.
	/// </summary>
	public class UserItem : UserControl
	{
		/// <summary>
		/// Rows alternate between the two, so they can be told apart.
		/// </summary>
		public enum eItemType
		{
			normal,
			highlight
		}

		private const int Gap = 8;
		private Label _nameLabel;
		private Label _securityGroupLabel;

		/// <summary>
		/// The width the name and the group's name need side by side.
		/// </summary>
		public int MinimumWidth
		{
			get { return Gap + _nameLabel.PreferredWidth + Gap + _securityGroupLabel.PreferredWidth + Gap; }
		}

		public UserItem(ADUser user, eItemType type)
		{
			_nameLabel = new Label();
			_nameLabel.Name = "nameLabel";
			_nameLabel.AutoSize = true;
			_nameLabel.Text = user.Name;
			_securityGroupLabel = new Label();
			_securityGroupLabel.Name = "securityGroupLabel";
			_securityGroupLabel.AutoSize = true;
			_securityGroupLabel.Text = user.AssignedSecurityGroup == null ? "" : user.AssignedSecurityGroup.Name;
			Controls.Add(_nameLabel);
			Controls.Add(_securityGroupLabel);
			BackColor = type == eItemType.highlight ? SystemColors.Info : SystemColors.Window;
			Height = 24;
		}

		protected override void OnLayout(LayoutEventArgs e)
		{
			base.OnLayout(e);
			_nameLabel.Location = new Point(Gap, (Height - _nameLabel.Height) / 2);
			_securityGroupLabel.Location = new Point(Width - Gap - _securityGroupLabel.Width, (Height - _securityGroupLabel.Height) / 2);
		}
	}
}
