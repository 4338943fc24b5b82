namespace DRATEVEL
{
    partial class ViewLogForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.TreeNode treeNode1 = new System.Windows.Forms.TreeNode("Items");
            this.ViewLogSplit = new System.Windows.Forms.SplitContainer();
            System.Windows.Forms.GroupBox LogGroupBox;
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.treeView = new System.Windows.Forms.TreeView();
            this.logsListBox = new System.Windows.Forms.ListBox();
            System.Windows.Forms.GroupBox DetailsGroupBox;
            this.ViewLogListBox = new System.Windows.Forms.ListBox();
            LogGroupBox = new System.Windows.Forms.GroupBox();
            DetailsGroupBox = new System.Windows.Forms.GroupBox();
            LogGroupBox.SuspendLayout();
            DetailsGroupBox.SuspendLayout();
            this.ViewLogSplit.Panel1.SuspendLayout();
            this.ViewLogSplit.Panel2.SuspendLayout();
            this.ViewLogSplit.SuspendLayout();
            this.SuspendLayout();
            // 
            // LogGroupBox
            // 
            LogGroupBox.Controls.Add(this.treeView);
            LogGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            LogGroupBox.Location = new System.Drawing.Point(0, 0);
            LogGroupBox.Name = "AllLogsGroupBox";
            LogGroupBox.Size = new System.Drawing.Size(187, 346);
            LogGroupBox.TabIndex = 0;
            LogGroupBox.TabStop = false;
            LogGroupBox.Text = "All logs...";
            // 
            // treeView
            // 
            this.treeView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeView.Location = new System.Drawing.Point(3, 16);
            this.treeView.Name = "treeView";
            treeNode1.Name = "Node0";
            treeNode1.Text = "Items";
            this.treeView.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            treeNode1});
            this.treeView.Size = new System.Drawing.Size(181, 327);
            this.treeView.TabIndex = 0;
            this.treeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView_AfterSelect);
            // 
            // logsListBox
            // 
            this.logsListBox.FormattingEnabled = true;
            this.logsListBox.IntegralHeight = false;
            this.logsListBox.Location = new System.Drawing.Point(122, 3);
            this.logsListBox.Name = "logsListBox";
            this.logsListBox.Size = new System.Drawing.Size(182, 327);
            this.logsListBox.TabIndex = 0;
            this.logsListBox.SelectedIndexChanged += new System.EventHandler(this.logsListBox_SelectedIndexChanged);
            this.logsListBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.logsListBox_KeyPress);
            // 
            // DetailsGroupBox
            // 
            DetailsGroupBox.Controls.Add(this.logsListBox);
            DetailsGroupBox.Controls.Add(this.ViewLogListBox);
            DetailsGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            DetailsGroupBox.Location = new System.Drawing.Point(0, 0);
            DetailsGroupBox.Name = "DetailsGroupBox";
            DetailsGroupBox.Size = new System.Drawing.Size(375, 346);
            DetailsGroupBox.TabIndex = 0;
            DetailsGroupBox.TabStop = false;
            DetailsGroupBox.Text = "Details...";
            // 
            // ViewLogListBox
            // 
            this.ViewLogListBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ViewLogListBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.ViewLogListBox.FormattingEnabled = true;
            this.ViewLogListBox.IntegralHeight = false;
            this.ViewLogListBox.Location = new System.Drawing.Point(3, 16);
            this.ViewLogListBox.Name = "ViewLogListBox";
            this.ViewLogListBox.Size = new System.Drawing.Size(369, 327);
            this.ViewLogListBox.TabIndex = 0;
            this.ViewLogListBox.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.ViewLogListBox_DrawItem);
            this.ViewLogListBox.SelectedIndexChanged += new System.EventHandler(this.ViewLogListBox_SelectedIndexChanged);
            this.ViewLogListBox.DoubleClick += new System.EventHandler(this.ViewLogListBox_DoubleClick);
            this.ViewLogListBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.ViewLogListBox_KeyPress);
            // 
            // ViewLogSplit
            // 
            this.ViewLogSplit.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ViewLogSplit.Location = new System.Drawing.Point(0, 0);
            this.ViewLogSplit.Name = "ViewLogSplit";
            // 
            // ViewLogSplit.Panel1
            // 
            this.ViewLogSplit.Panel1.Controls.Add(LogGroupBox);
            // 
            // ViewLogSplit.Panel2
            // 
            this.ViewLogSplit.Panel2.Controls.Add(DetailsGroupBox);
            this.ViewLogSplit.Size = new System.Drawing.Size(566, 346);
            this.ViewLogSplit.SplitterDistance = 187;
            this.ViewLogSplit.TabIndex = 0;
            this.ViewLogSplit.TabStop = false;
            // 
            // openFileDialog
            // 
            this.openFileDialog.DefaultExt = "log";
            this.openFileDialog.FileName = "openFileDialog";
            this.openFileDialog.Filter = "Log files (*.log) | *.log";
            this.openFileDialog.Title = "Choose the log file";
            // 
            // ViewLogForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(566, 346);
            this.Controls.Add(this.ViewLogSplit);
            this.Name = "ViewLogForm";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "ViewLogForm";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.ViewLogForm_FormClosed);
            this.Load += new System.EventHandler(this.ViewLogForm_Load);
            LogGroupBox.ResumeLayout(false);
            DetailsGroupBox.ResumeLayout(false);
            this.ViewLogSplit.Panel1.ResumeLayout(false);
            this.ViewLogSplit.Panel2.ResumeLayout(false);
            this.ViewLogSplit.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

        private System.Windows.Forms.SplitContainer ViewLogSplit;
        private System.Windows.Forms.ListBox logsListBox;
        private System.Windows.Forms.ListBox ViewLogListBox;
        private System.Windows.Forms.OpenFileDialog openFileDialog;
        private System.Windows.Forms.TreeView treeView;


    }
}
