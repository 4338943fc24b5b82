/*
 * Shows the local machine's user accounts as a vertical stack of UserItem rows and sizes itself
 * and its parent form to fit them. InitializeDirectoryTree reads the WinNT user entries, skips
 * some built-in account names and passes each remaining user to AddUserItem, which places the row
 * and recomputes the shared width and height. LoadSecurityGroups fetches the groups from
 * Program.Dratevel and hands them to the menu-building code, which files them under MTP or OTP
 * submenus. FillListNIM and FindNode flatten and search ADItem trees. AddUserItem resizes
 * ParentForm, so the control must already sit on a form when users are added.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Collections;
using System.DirectoryServices;
using System.ServiceProcess;
using DRATEVEL;

namespace DRATEVEL.NetworkIdentityManager
{
	public class ActiveDirectoryPanel : System.Windows.Forms.UserControl
	{
		private ADFilters _filters;

		public System.Collections.Generic.List<SecurityGroup> SecurityGroups;
		public System.Collections.Generic.List<UserItem> UserItems;
		/// <summary>
		/// Holds the non-folder items that FillListNIM collects from nested ADFolder lists.
		/// </summary>
		private System.Collections.ArrayList _currentListViewItems;
		private int _searchPanelMoreWidth;
		private ADItem _lastSelectedItem;
		private bool _forceApplyChanges;

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ImageList imagesLDAP;
		private System.Windows.Forms.ContextMenuStrip ListNIMcontextMenu;
		private System.Windows.Forms.ToolStripMenuItem assignSecurityGroupToolStripMenuItem1;
		private System.Windows.Forms.ToolStripMenuItem unassignSecurityGroupMenuItem;
		private System.Windows.Forms.ToolStripSeparator xcccToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem _activateCardToolStripMenuItem;
		private System.Windows.Forms.ContextMenuStrip TreeNIMcontextMenu;
		private System.Windows.Forms.ToolStripMenuItem assignSecurityGroupToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem MTPToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem OTPToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItem2;
		private System.Windows.Forms.ToolStripMenuItem refreshContextMenuStrip;
		private System.Windows.Forms.ToolStripMenuItem deactivateCardToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
		private System.Windows.Forms.ToolStripMenuItem editsecurityGroupUsedByThisUserToolStripMenuItem;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel8;
		private System.Windows.Forms.DateTimePicker dateTimePicker1;
		private System.Windows.Forms.CheckBox checkBox1;
		private System.Windows.Forms.ToolStripMenuItem assignNextFreeCardToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItem3;
		private System.Windows.Forms.ToolStripMenuItem hideUserToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem showUserToolStripMenuItem;
		private System.Windows.Forms.DateTimePicker dateTimePicker2;
		private System.Windows.Forms.CheckBox checkBox2;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel13;
		private System.Windows.Forms.DateTimePicker dateTimePicker3;
		private System.Windows.Forms.CheckBox checkBox3;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel10;
		private System.Windows.Forms.DateTimePicker expiresInDateTimePicker;
		private System.Windows.Forms.CheckBox expiresInCheckBox;
		private System.Windows.Forms.ToolStripMenuItem printActiveCardToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem printAssignedCardToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItem4;

		private System.Collections.ArrayList CurrentListViewItems
		{
			get { return _currentListViewItems; }
			set { _currentListViewItems = value; }
		}
		
		private ADFilters Filters
		{
			get { return _filters; }
			set { _filters = value; }
		}

		private int _searchPanelLessWidth = 50;

		/// <summary>
		/// InitializeComponent must run before UpdateLanguage, because UpdateLanguage sets Text on
		/// menu items that InitializeComponent creates. SecurityGroups stays null until
		/// LoadSecurityGroups runs.
		/// </summary>
		public ActiveDirectoryPanel ()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			
			// Update language
			UpdateLanguage();

			// Some initializations
			CurrentListViewItems = new System.Collections.ArrayList();
			UserItems = new List<UserItem>();
		}

		/// <summary>
		/// Appends one row for the user, then makes every row the same width and resizes the panel
		/// and its parent form to match.
		/// </summary>
		public void AddUserItem(ADUser user)
		{
			// Rows alternate in style by index: the first row (count 0) is highlighted, the second
			// is normal, and so on.
			UserItem.eItemType type = (UserItems.Count % 2 != 0) ? UserItem.eItemType.normal : UserItem.eItemType.highlight;
			UserItem item = new UserItem(user, type);

			// Rows stack top to bottom, so the third user (count 2) goes at Y = 2 × row height.
			int Y = UserItems.Count * item.Height;
			int X = 0;

			item.Location = new Point(X, Y);
			item.Parent = this;
			item.Show();

			UserItems.Add(item);

			// get a common width
			int minWidth = 0;
			foreach (UserItem itm in this.UserItems)
			{
				minWidth = Math.Max(minWidth, itm.MinimumWidth);
			}
			// The common width is the widest row's minimum, clamped to 330–530: a widest minimum
			// of 600 gives 530, and one of 200 gives 330.
			minWidth = Math.Min(minWidth, 530);
			minWidth = Math.Max(minWidth, 330);
			foreach (UserItem itm in this.UserItems)
			{
				itm.Width = minWidth;
			}

			// Past five rows the panel shows only five at a time and AutoScroll can add a
			// scrollbar, so the panel gets 20 extra pixels of width.
			if (this.UserItems.Count > 5)
				minWidth += 20;

			this.Width = minWidth;

			// Uses the new row's height for every row, so all rows are assumed to be the same
			// height. Eight users still give a height of 5 × row height.
			int max = (this.UserItems.Count > 5) ? 5 : this.UserItems.Count;
			this.Height = max * item.Height;

			// Throws if the control has no parent form yet. The form's client area ends at the
			// panel's bottom edge.
			this.ParentForm.ClientSize = new Size(minWidth, this.Top + this.Height);
		}

		/// <summary>
		/// Translate all controls on panel
		/// </summary>
		public void UpdateLanguage ()
		{
			assignSecurityGroupToolStripMenuItem1.Text = i18n.GetText("&Assign Security Group");
			unassignSecurityGroupMenuItem.Text = i18n.GetText("&Unassign security group");
			_activateCardToolStripMenuItem.Text = i18n.GetText("Activate &card...");
			deactivateCardToolStripMenuItem.Text = i18n.GetText("&Remove active card");
			editsecurityGroupUsedByThisUserToolStripMenuItem.Text = i18n.GetText("Edit &security group used by this user");
			assignNextFreeCardToolStripMenuItem.Text = i18n.GetText("Assign next &free card");
			hideUserToolStripMenuItem.Text = i18n.GetText("&Hide user");
			showUserToolStripMenuItem.Text = i18n.GetText("S&how user");
			assignSecurityGroupToolStripMenuItem.Text = i18n.GetText("&Assign Security Group");
			refreshContextMenuStrip.Text = i18n.GetText("&Refresh");
		}

		public void LoadPanelProperties ()
		{
		}

		public void SavePanelProperties ()
		{
		}

		/// <summary>
		/// Collects every non-folder item from the list and from all nested ADFolder children.
		/// Recursive calls pass false, so nested results are added to the outer results instead of
		/// replacing them. A null list returns after the optional clear.
		/// </summary>
		private void FillListNIM(System.Collections.ArrayList list, bool clearListNIM)
		{
			if (clearListNIM)
				CurrentListViewItems.Clear();

			if (list==null)
				return;

			// The foreach casts each element to ADItem, so an element of any other type throws
			// InvalidCastException.
			foreach (ADItem item in list)
			{
				if (item is ADFolder)	// it's an OU
			{
					// Recursive call
					FillListNIM((item as ADFolder).Children, false);
				} else
			{
					CurrentListViewItems.Add(item);	// add item (user, computer, printer, etc.)
				}
			}
		}

		private void treeNIM_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
		{
		}

		private void refreshToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
		}

		private void treeNIM_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
		}

		private void treeNIM_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
		}

		/// <summary>
		/// Disables these three entries on every selection change.
		/// </summary>
		private void listNIM_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			unassignSecurityGroupMenuItem.Enabled = false;
			assignSecurityGroupToolStripMenuItem1.Enabled = false;
			_activateCardToolStripMenuItem.Enabled = false;
		}

		public void unassignSecurityGroupMenuItem_Click(object sender, System.EventArgs e)
		{
		}

		private void _activateCardToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Searches depth-first, first down FirstNode and then across NextNode, and returns the
		/// first node whose ADItem tag has the same Path as item. Because it follows siblings, a
		/// search started at a node also covers the later siblings of that node and everything
		/// under them. Returns null when nothing matches.
		/// </summary>
		private TreeNode FindNode(ADItem item, TreeNode node)
		{
			if (node == null || item == null)
			return null;

			if (node.Tag is ADItem && (node.Tag as ADItem).Path == item.Path)
			{
				return node;
			}

			TreeNode fnode = FindNode(item, node.FirstNode);

			if (fnode != null)
			return fnode;

			fnode = FindNode(item, node.NextNode);

			if (fnode != null)
			return fnode;

			return null;
		}
		
		private void refreshButton_Click(object sender, System.EventArgs e)
		{
		}

		private void menuAssignSecurityGroup_Click(object sender, System.EventArgs e)
		{
		}

		private void menuAssignSecurityGroup1_Click(object sender, System.EventArgs e)
		{
		}

		public void UpdateSecurityGroupsMenu()
		{
		}

		/// <summary>
		/// Clears both submenus, then adds each group as an entry that carries the group in Tag and
		/// calls OnClick. SecurityGroupMTP instances go under mtp and every other group goes under
		/// otp. SecurityGroups must not be null, because the foreach throws on null.
		/// </summary>
		private void DoUpdateSecurityGroupsMenu (ToolStripMenuItem mtp, ToolStripMenuItem otp, EventHandler OnClick)
		{
			mtp.DropDownItems.Clear();
			otp.DropDownItems.Clear();

			ToolStripMenuItem item;
			foreach (SecurityGroup group in SecurityGroups) {
				item = null;
				if (group is SecurityGroupMTP)
					item = mtp;
				else
					item = otp;

				item.DropDownItems.Add(group.Name, null, OnClick).Tag = group;
			}
		}
		
		/// <summary>
		/// Initialize directory tree
		/// </summary>
		public void InitializeDirectoryTree()
		{
			// The WinNT provider path for the local computer's account database.
			string path = "WinNT://" + System.Environment.MachineName;
			using (DirectoryEntry localMachine = new DirectoryEntry(path))
			{
				// Limits the enumeration of children to user objects.
				localMachine.Children.SchemaFilter.Add("user");

				// Create user items
				foreach (System.DirectoryServices.DirectoryEntry child in localMachine.Children)
				{
					// Disposes each child entry once its user has been built.
					using (child)
					{
						ADUser user = ADUser.GetUser(DRATEVEL.NetworkIdentityManager.Program.Dratevel, child.Path, null, ADItem.ProviderType.WinNT, null);
						// Verify this users is not Help Underpriviledge
						if (user.Name != "HelpAssistant")
						{
							// Skips names longer than 8 characters that begin with "SUPPORT_". A
							// name that is exactly "SUPPORT_" is kept.
							if (!(user.Name.Length > 8 && user.Name.Substring(0, 8) == "SUPPORT_"))
							{
								this.AddUserItem(user);
							}
						}
					}
				}
			}

			// The panel stays hidden when no accounts pass the filters.
			this.Visible = this.UserItems.Count > 0;
		}

		/// <summary>
		/// Shows a progress indicator owned by the parent form while the groups are fetched and the
		/// menus are rebuilt.
		/// </summary>
		public void LoadSecurityGroups ()
		{
			SNAPI.ActionProgress.Create(this.ParentForm);
			try
			{
				SNAPI.ActionProgress.AddAction(i18n.GetText("Catching information from database"), i18n.GetText("Loading security groups"));

				this.SecurityGroups = Program.Dratevel.SecurityGroupsManager.GetAllSecurityGroups();

				UpdateSecurityGroupsMenu();
			}
			finally
			{
				// Runs in finally, so the progress indicator is removed even when fetching or
				// building the menus throws.
				SNAPI.ActionProgress.Destroy();
			}
		}

		private void deactivateCardToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Stops the user from dragging a column narrower than 50 pixels: a drag to 30 is changed
		/// to 50.
		/// </summary>
		private void listNIM_ColumnWidthChanging(object sender, System.Windows.Forms.ColumnWidthChangingEventArgs e)
		{
			e.Cancel = false;
			if (e.NewWidth < 50)
			{
				e.NewWidth = 50;
			}
		}

		private void editsecurityGroupUsedByThisUserToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
		}

		private void assignNextFreeCardToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
		}

		private void hideUserToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
		}

		private void showUserToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Runs the refresh handler each time the panel becomes visible, including when
		/// InitializeDirectoryTree sets Visible.
		/// </summary>
		private void ActiveDirectoryPanel_VisibleChanged(object sender, System.EventArgs e)
		{
			if (this.Visible)
			{
				refreshButton_Click(sender, e);
			}
		}

		private void printActiveCardToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
		}

		private void printAssignedCardToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
		}

		private void assignSecurityGroupToolStripMenuItem1_Click(object sender, System.EventArgs e)
		{

		}

		private void ActiveDirectoryPanel_Scroll(object sender, System.Windows.Forms.ScrollEventArgs e)
		{
		}

		/// <summary>
		/// Disposes the designer container, which owns the context menus and the image list, before
		/// the base control is disposed.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}			
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ActiveDirectoryPanel));
			this.TreeNIMcontextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.assignSecurityGroupToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.MTPToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.OTPToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
			this.refreshContextMenuStrip = new System.Windows.Forms.ToolStripMenuItem();
			this.imagesLDAP = new System.Windows.Forms.ImageList(this.components);
			this.ListNIMcontextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.assignSecurityGroupToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
			this.unassignSecurityGroupMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.xcccToolStripMenuItem = new System.Windows.Forms.ToolStripSeparator();
			this._activateCardToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.deactivateCardToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
			this.editsecurityGroupUsedByThisUserToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.assignNextFreeCardToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripSeparator();
			this.printActiveCardToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.printAssignedCardToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem4 = new System.Windows.Forms.ToolStripSeparator();
			this.hideUserToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.showUserToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.tableLayoutPanel8 = new System.Windows.Forms.TableLayoutPanel();
			this.dateTimePicker1 = new System.Windows.Forms.DateTimePicker();
			this.checkBox1 = new System.Windows.Forms.CheckBox();
			this.dateTimePicker2 = new System.Windows.Forms.DateTimePicker();
			this.checkBox2 = new System.Windows.Forms.CheckBox();
			this.tableLayoutPanel10 = new System.Windows.Forms.TableLayoutPanel();
			this.expiresInDateTimePicker = new System.Windows.Forms.DateTimePicker();
			this.expiresInCheckBox = new System.Windows.Forms.CheckBox();
			this.tableLayoutPanel13 = new System.Windows.Forms.TableLayoutPanel();
			this.dateTimePicker3 = new System.Windows.Forms.DateTimePicker();
			this.checkBox3 = new System.Windows.Forms.CheckBox();
			this.TreeNIMcontextMenu.SuspendLayout();
			this.ListNIMcontextMenu.SuspendLayout();
			this.tableLayoutPanel8.SuspendLayout();
			this.tableLayoutPanel10.SuspendLayout();
			this.tableLayoutPanel13.SuspendLayout();
			this.SuspendLayout();
			// 
			// TreeNIMcontextMenu
			// 
			this.TreeNIMcontextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.assignSecurityGroupToolStripMenuItem,
            this.toolStripMenuItem2,
            this.refreshContextMenuStrip});
			this.TreeNIMcontextMenu.Name = "TreeNimcontextMenu";
			this.TreeNIMcontextMenu.Size = new System.Drawing.Size(191, 54);
			// 
			// assignSecurityGroupToolStripMenuItem
			// 
			this.assignSecurityGroupToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MTPToolStripMenuItem,
            this.OTPToolStripMenuItem});
			this.assignSecurityGroupToolStripMenuItem.Name = "assignSecurityGroupToolStripMenuItem";
			this.assignSecurityGroupToolStripMenuItem.Size = new System.Drawing.Size(190, 22);
			this.assignSecurityGroupToolStripMenuItem.Text = "Assign Security Group";
			// 
			// MTPToolStripMenuItem
			// 
			this.MTPToolStripMenuItem.Name = "MTPToolStripMenuItem";
			this.MTPToolStripMenuItem.Size = new System.Drawing.Size(105, 22);
			this.MTPToolStripMenuItem.Text = "MTP";
			this.MTPToolStripMenuItem.Visible = false;
			// 
			// OTPToolStripMenuItem
			// 
			this.OTPToolStripMenuItem.Name = "OTPToolStripMenuItem";
			this.OTPToolStripMenuItem.Size = new System.Drawing.Size(105, 22);
			this.OTPToolStripMenuItem.Text = "OTP";
			// 
			// toolStripMenuItem2
			// 
			this.toolStripMenuItem2.Name = "toolStripMenuItem2";
			this.toolStripMenuItem2.Size = new System.Drawing.Size(187, 6);
			this.toolStripMenuItem2.Visible = false;
			// 
			// refreshContextMenuStrip
			// 
			this.refreshContextMenuStrip.Name = "refreshContextMenuStrip";
			this.refreshContextMenuStrip.Size = new System.Drawing.Size(190, 22);
			this.refreshContextMenuStrip.Text = "&Refresh";
			this.refreshContextMenuStrip.Visible = false;
			this.refreshContextMenuStrip.Click += new System.EventHandler(this.refreshButton_Click);
			// 
			// imagesLDAP
			// 
			this.imagesLDAP.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imagesLDAP.ImageStream")));
			this.imagesLDAP.TransparentColor = System.Drawing.Color.Lime;
			this.imagesLDAP.Images.SetKeyName(0, "");
			this.imagesLDAP.Images.SetKeyName(1, "");
			this.imagesLDAP.Images.SetKeyName(2, "");
			this.imagesLDAP.Images.SetKeyName(3, "");
			this.imagesLDAP.Images.SetKeyName(4, "");
			this.imagesLDAP.Images.SetKeyName(5, "");
			this.imagesLDAP.Images.SetKeyName(6, "");
			this.imagesLDAP.Images.SetKeyName(7, "");
			this.imagesLDAP.Images.SetKeyName(8, "");
			// 
			// ListNIMcontextMenu
			// 
			this.ListNIMcontextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.assignSecurityGroupToolStripMenuItem1,
            this.unassignSecurityGroupMenuItem,
            this.xcccToolStripMenuItem,
            this._activateCardToolStripMenuItem,
            this.deactivateCardToolStripMenuItem,
            this.toolStripMenuItem1,
            this.editsecurityGroupUsedByThisUserToolStripMenuItem,
            this.assignNextFreeCardToolStripMenuItem,
            this.toolStripMenuItem3,
            this.printActiveCardToolStripMenuItem,
            this.printAssignedCardToolStripMenuItem,
            this.toolStripMenuItem4,
            this.hideUserToolStripMenuItem,
            this.showUserToolStripMenuItem});
			this.ListNIMcontextMenu.Name = "ListNIMcontextMenu";
			this.ListNIMcontextMenu.Size = new System.Drawing.Size(261, 248);
			// 
			// assignSecurityGroupToolStripMenuItem1
			// 
			this.assignSecurityGroupToolStripMenuItem1.Name = "assignSecurityGroupToolStripMenuItem1";
			this.assignSecurityGroupToolStripMenuItem1.Size = new System.Drawing.Size(260, 22);
			this.assignSecurityGroupToolStripMenuItem1.Text = "&Assign security group";
			this.assignSecurityGroupToolStripMenuItem1.Click += new System.EventHandler(this.assignSecurityGroupToolStripMenuItem1_Click);
			// 
			// unassignSecurityGroupMenuItem
			// 
			this.unassignSecurityGroupMenuItem.Name = "unassignSecurityGroupMenuItem";
			this.unassignSecurityGroupMenuItem.Size = new System.Drawing.Size(260, 22);
			this.unassignSecurityGroupMenuItem.Text = "&Unassign security group";
			this.unassignSecurityGroupMenuItem.Click += new System.EventHandler(this.unassignSecurityGroupMenuItem_Click);
			// 
			// xcccToolStripMenuItem
			// 
			this.xcccToolStripMenuItem.Name = "xcccToolStripMenuItem";
			this.xcccToolStripMenuItem.Size = new System.Drawing.Size(257, 6);
			// 
			// _activateCardToolStripMenuItem
			// 
			this._activateCardToolStripMenuItem.Name = "_activateCardToolStripMenuItem";
			this._activateCardToolStripMenuItem.Size = new System.Drawing.Size(260, 22);
			this._activateCardToolStripMenuItem.Text = "Activate &card...";
			this._activateCardToolStripMenuItem.Visible = false;
			this._activateCardToolStripMenuItem.Click += new System.EventHandler(this._activateCardToolStripMenuItem_Click);
			// 
			// deactivateCardToolStripMenuItem
			// 
			this.deactivateCardToolStripMenuItem.Name = "deactivateCardToolStripMenuItem";
			this.deactivateCardToolStripMenuItem.Size = new System.Drawing.Size(260, 22);
			this.deactivateCardToolStripMenuItem.Text = "&Remove active card";
			this.deactivateCardToolStripMenuItem.Click += new System.EventHandler(this.deactivateCardToolStripMenuItem_Click);
			// 
			// toolStripMenuItem1
			// 
			this.toolStripMenuItem1.Name = "toolStripMenuItem1";
			this.toolStripMenuItem1.Size = new System.Drawing.Size(257, 6);
			// 
			// editsecurityGroupUsedByThisUserToolStripMenuItem
			// 
			this.editsecurityGroupUsedByThisUserToolStripMenuItem.Name = "editsecurityGroupUsedByThisUserToolStripMenuItem";
			this.editsecurityGroupUsedByThisUserToolStripMenuItem.Size = new System.Drawing.Size(260, 22);
			this.editsecurityGroupUsedByThisUserToolStripMenuItem.Text = "Edit &security group used by this user";
			this.editsecurityGroupUsedByThisUserToolStripMenuItem.Click += new System.EventHandler(this.editsecurityGroupUsedByThisUserToolStripMenuItem_Click);
			// 
			// assignNextFreeCardToolStripMenuItem
			// 
			this.assignNextFreeCardToolStripMenuItem.Name = "assignNextFreeCardToolStripMenuItem";
			this.assignNextFreeCardToolStripMenuItem.Size = new System.Drawing.Size(260, 22);
			this.assignNextFreeCardToolStripMenuItem.Text = "Assign next &free card";
			this.assignNextFreeCardToolStripMenuItem.Click += new System.EventHandler(this.assignNextFreeCardToolStripMenuItem_Click);
			// 
			// toolStripMenuItem3
			// 
			this.toolStripMenuItem3.Name = "toolStripMenuItem3";
			this.toolStripMenuItem3.Size = new System.Drawing.Size(257, 6);
			// 
			// printActiveCardToolStripMenuItem
			// 
			this.printActiveCardToolStripMenuItem.Name = "printActiveCardToolStripMenuItem";
			this.printActiveCardToolStripMenuItem.Size = new System.Drawing.Size(260, 22);
			this.printActiveCardToolStripMenuItem.Text = "Print active card";
			this.printActiveCardToolStripMenuItem.Click += new System.EventHandler(this.printActiveCardToolStripMenuItem_Click);
			// 
			// printAssignedCardToolStripMenuItem
			// 
			this.printAssignedCardToolStripMenuItem.Name = "printAssignedCardToolStripMenuItem";
			this.printAssignedCardToolStripMenuItem.Size = new System.Drawing.Size(260, 22);
			this.printAssignedCardToolStripMenuItem.Text = "Print assigned card";
			this.printAssignedCardToolStripMenuItem.Click += new System.EventHandler(this.printAssignedCardToolStripMenuItem_Click);
			// 
			// toolStripMenuItem4
			// 
			this.toolStripMenuItem4.Name = "toolStripMenuItem4";
			this.toolStripMenuItem4.Size = new System.Drawing.Size(257, 6);
			// 
			// hideUserToolStripMenuItem
			// 
			this.hideUserToolStripMenuItem.Name = "hideUserToolStripMenuItem";
			this.hideUserToolStripMenuItem.Size = new System.Drawing.Size(260, 22);
			this.hideUserToolStripMenuItem.Text = "&Hide user";
			this.hideUserToolStripMenuItem.Click += new System.EventHandler(this.hideUserToolStripMenuItem_Click);
			// 
			// showUserToolStripMenuItem
			// 
			this.showUserToolStripMenuItem.Name = "showUserToolStripMenuItem";
			this.showUserToolStripMenuItem.Size = new System.Drawing.Size(260, 22);
			this.showUserToolStripMenuItem.Text = "S&how user";
			this.showUserToolStripMenuItem.Click += new System.EventHandler(this.showUserToolStripMenuItem_Click);
			// 
			// tableLayoutPanel8
			// 
			this.tableLayoutPanel8.ColumnCount = 2;
			this.tableLayoutPanel8.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel8.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel8.Controls.Add(this.dateTimePicker1, 1, 0);
			this.tableLayoutPanel8.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel8.Location = new System.Drawing.Point(0, 0);
			this.tableLayoutPanel8.Name = "tableLayoutPanel8";
			this.tableLayoutPanel8.RowCount = 1;
			this.tableLayoutPanel8.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.tableLayoutPanel8.Size = new System.Drawing.Size(200, 100);
			this.tableLayoutPanel8.TabIndex = 0;
			// 
			// dateTimePicker1
			// 
			this.dateTimePicker1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.dateTimePicker1.Location = new System.Drawing.Point(3, 3);
			this.dateTimePicker1.Name = "dateTimePicker1";
			this.dateTimePicker1.Size = new System.Drawing.Size(194, 20);
			this.dateTimePicker1.TabIndex = 1;
			// 
			// checkBox1
			// 
			this.checkBox1.AutoSize = true;
			this.checkBox1.Location = new System.Drawing.Point(3, 3);
			this.checkBox1.Name = "checkBox1";
			this.checkBox1.Size = new System.Drawing.Size(106, 24);
			this.checkBox1.TabIndex = 7;
			this.checkBox1.Text = "checkBox1";
			this.checkBox1.UseVisualStyleBackColor = true;
			// 
			// dateTimePicker2
			// 
			this.dateTimePicker2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.dateTimePicker2.Enabled = false;
			this.dateTimePicker2.Location = new System.Drawing.Point(97, 2);
			this.dateTimePicker2.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.dateTimePicker2.Name = "dateTimePicker2";
			this.dateTimePicker2.Size = new System.Drawing.Size(176, 20);
			this.dateTimePicker2.TabIndex = 1;
			this.dateTimePicker2.Visible = false;
			// 
			// checkBox2
			// 
			this.checkBox2.AutoSize = true;
			this.checkBox2.Location = new System.Drawing.Point(3, 2);
			this.checkBox2.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.checkBox2.Name = "checkBox2";
			this.checkBox2.Size = new System.Drawing.Size(88, 21);
			this.checkBox2.TabIndex = 7;
			this.checkBox2.Text = "Expires in";
			this.checkBox2.UseVisualStyleBackColor = true;
			this.checkBox2.Visible = false;
			// 
			// tableLayoutPanel10
			// 
			this.tableLayoutPanel10.ColumnCount = 2;
			this.tableLayoutPanel10.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel10.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel10.Controls.Add(this.expiresInDateTimePicker, 1, 0);
			this.tableLayoutPanel10.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel10.Location = new System.Drawing.Point(0, 0);
			this.tableLayoutPanel10.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.tableLayoutPanel10.Name = "tableLayoutPanel10";
			this.tableLayoutPanel10.RowCount = 1;
			this.tableLayoutPanel10.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.tableLayoutPanel10.Size = new System.Drawing.Size(200, 100);
			this.tableLayoutPanel10.TabIndex = 0;
			// 
			// expiresInDateTimePicker
			// 
			this.expiresInDateTimePicker.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.expiresInDateTimePicker.Enabled = false;
			this.expiresInDateTimePicker.Location = new System.Drawing.Point(3, 2);
			this.expiresInDateTimePicker.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.expiresInDateTimePicker.Name = "expiresInDateTimePicker";
			this.expiresInDateTimePicker.Size = new System.Drawing.Size(194, 20);
			this.expiresInDateTimePicker.TabIndex = 1;
			// 
			// expiresInCheckBox
			// 
			this.expiresInCheckBox.AutoSize = true;
			this.expiresInCheckBox.Location = new System.Drawing.Point(3, 2);
			this.expiresInCheckBox.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.expiresInCheckBox.Name = "expiresInCheckBox";
			this.expiresInCheckBox.Size = new System.Drawing.Size(88, 21);
			this.expiresInCheckBox.TabIndex = 7;
			this.expiresInCheckBox.Text = "Expires in";
			this.expiresInCheckBox.UseVisualStyleBackColor = true;
			// 
			// tableLayoutPanel13
			// 
			this.tableLayoutPanel13.ColumnCount = 2;
			this.tableLayoutPanel13.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel13.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel13.Controls.Add(this.dateTimePicker3, 1, 0);
			this.tableLayoutPanel13.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel13.Location = new System.Drawing.Point(0, 0);
			this.tableLayoutPanel13.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.tableLayoutPanel13.Name = "tableLayoutPanel13";
			this.tableLayoutPanel13.RowCount = 1;
			this.tableLayoutPanel13.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.tableLayoutPanel13.Size = new System.Drawing.Size(200, 100);
			this.tableLayoutPanel13.TabIndex = 0;
			// 
			// dateTimePicker3
			// 
			this.dateTimePicker3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.dateTimePicker3.Enabled = false;
			this.dateTimePicker3.Location = new System.Drawing.Point(3, 2);
			this.dateTimePicker3.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.dateTimePicker3.Name = "dateTimePicker3";
			this.dateTimePicker3.Size = new System.Drawing.Size(194, 20);
			this.dateTimePicker3.TabIndex = 1;
			// 
			// checkBox3
			// 
			this.checkBox3.AutoSize = true;
			this.checkBox3.Location = new System.Drawing.Point(3, 2);
			this.checkBox3.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.checkBox3.Name = "checkBox3";
			this.checkBox3.Size = new System.Drawing.Size(88, 21);
			this.checkBox3.TabIndex = 7;
			this.checkBox3.Text = "Expires in";
			this.checkBox3.UseVisualStyleBackColor = true;
			// 
			// ActiveDirectoryPanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoScroll = true;
			this.Margin = new System.Windows.Forms.Padding(2);
			this.Name = "ActiveDirectoryPanel";
			this.Size = new System.Drawing.Size(405, 178);
			this.VisibleChanged += new System.EventHandler(this.ActiveDirectoryPanel_VisibleChanged);
			this.TreeNIMcontextMenu.ResumeLayout(false);
			this.ListNIMcontextMenu.ResumeLayout(false);
			this.tableLayoutPanel8.ResumeLayout(false);
			this.tableLayoutPanel10.ResumeLayout(false);
			this.tableLayoutPanel13.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
