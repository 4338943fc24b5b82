/*
 * Opens a trace log file and browses it by group. If no path is given, a file dialog asks for one.
 * The log's groups are listed by time in both logsListBox and under the tree's root node. Picking
 * a group in either control refills the owner-drawn ViewLogListBox from the shared _log, colored
 * by item type. Double-click or Return on an entry opens its exception details or its full text,
 * and closing the form closes the log file.
 */
namespace DRATEVEL
{
    using System;
    using System.Windows.Forms;
    using System.Diagnostics;
    using System.Drawing;

    public partial class ViewLogForm : Form
    {
        /// <summary>
        /// Log opened by the constructor and read by every handler; it stays null when the user
        /// cancels the file dialog.
        /// </summary>
        TraceLogFile _log;

        /// <summary>
        /// A null path means the user is asked to pick a .log file instead.
        /// </summary>
        public ViewLogForm(string LogFilePath)
        {
            InitializeComponent();

            if (LogFilePath == null)
            {
                // On cancel the application is told to exit and the constructor returns before
                // _log is assigned, which is why LoadLogGroups checks _log for null.
                if (openFileDialog.ShowDialog() != DialogResult.OK)
                {
                    Application.Exit();
                    return;
                }
                LogFilePath = openFileDialog.FileName;
            }

            _log = new TraceLogFile(LogFilePath);

            LoadDialogProperties();
        }

        private void LoadDialogProperties()
        {
        }

        private void SaveDialogProperties()
        {
        }

        private void ViewLogForm_Load(object sender, EventArgs e)
        {
            LoadLogGroups();
            // Selecting the last group raises SelectedIndexChanged, which fills the details list;
            // with zero groups this sets the index to -1.
            logsListBox.SelectedIndex = (logsListBox.Items.Count - 1);
        }

        /// <summary>
        /// Groups are added in index order to both controls, so list index i and the root's child i
        /// both refer to group i; the selection handlers pass those indexes straight back to _log.
        /// </summary>
        private void LoadLogGroups()
        {
            if (_log == null)
            {
                return;
            }

            int count = _log.GetLogGroupsCount();

            for (int i = 0; i < count; i++)
            {
                TraceLogFileItem item = _log.GetLogGroup(i);

                Debug.Assert(item != null);

                logsListBox.Items.Add(item.Time.ToString());
                treeView.Nodes[0].Nodes.Add(item.Time.ToString());
            }
        }

        /// <summary>
        /// The log file is closed before the (currently empty) dialog properties are saved.
        /// </summary>
        private void ViewLogForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (_log != null)
            {
                _log.CloseLogFile();
            }

            SaveDialogProperties();
        }

        /// <summary>
        /// Each entry is drawn as "(time) Type: text", e.g. a non-exception Error item with three
        /// content lines becomes "(time) Error: &lt;first line&gt; (double click for details)" on a
        /// red background.
        /// </summary>
        private void ViewLogListBox_DrawItem(object sender, DrawItemEventArgs e)
        {

            // Item height follows the drawing font so text is not clipped when the font changes.
            if (ViewLogListBox.ItemHeight != e.Font.Height)
            {
                ViewLogListBox.ItemHeight = e.Font.Height;
            }

            ViewLogListBox.DrawMode = DrawMode.OwnerDrawFixed;
            e.DrawBackground();

            // The background is painted before this check, so out-of-range calls still clear their
            // area.
            if (e.Index < 0 || e.Index >= ViewLogListBox.Items.Count)
            {
                return;
            }

            TraceLogFileItem item = (TraceLogFileItem)ViewLogListBox.Items[e.Index];
            string LogEntryString = "(" + item.Time.ToString() + ") ";

            Color BackgroundColor = Color.Transparent;
            Color TextColor = Color.Black;

            // Define what is displayed about the item and the colors
            switch (item.Type)
            {
                case TraceLogFileItem.ItemType.Error:
                    BackgroundColor = Color.FromArgb(255, 108, 108);
                    TextColor = Color.Black;
                    LogEntryString += "Error: ";
                    break;
                case TraceLogFileItem.ItemType.Warning:
                    BackgroundColor = Color.FromArgb(170, 255, 170);
                    TextColor = Color.Black;
                    LogEntryString += "Warning: ";
                    break;
                case TraceLogFileItem.ItemType.Info:
                    BackgroundColor = Color.Wheat;
                    LogEntryString += "Info: ";
                    break;
                case TraceLogFileItem.ItemType.Log:
                    BackgroundColor = Color.FromArgb(170, 170, 255);
                    LogEntryString += "Log: ";
                    break;
                default:
                    break;
            }

            // The selected entry overrides the type colors with white text on black.
            if (e.Index == ViewLogListBox.SelectedIndex)
            {
                BackgroundColor = Color.Black;
                TextColor = Color.White;
            }

            // Specifies the background color of the item.

            Brush backgroundBrush = new SolidBrush(BackgroundColor);
            Brush textBrush = new SolidBrush(TextColor);

            // Exception items show the word "Exception"; every other item reads Content[0], so it
            // must hold at least one line.
            if (item.IsException())
            {
                LogEntryString += "Exception";
            }
            else
            {
                LogEntryString += item.Content[0].ToString();
            }

            // The hint appears only when there is more than the single line already shown.
            if (item.Content.Count > 1)
            {
                LogEntryString += " (double click for details)";
            }

            e.Graphics.FillRectangle(backgroundBrush, e.Bounds);
            e.Graphics.DrawString(LogEntryString, e.Font, textBrush, e.Bounds, StringFormat.GenericDefault);
            backgroundBrush.Dispose();
            textBrush.Dispose();
            e.DrawFocusRectangle();
        }

        /// <summary>
        /// Rebuilds the details list for the selected group, skipping null items.
        /// </summary>
        private void logsListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            ViewLogListBox.Items.Clear();

            int count = _log.GetLogGroupItemsCount(logsListBox.SelectedIndex);

            // Add the items
            for (int i = 0; i < count; i++)
            {
                TraceLogFileItem item = _log.GetLogGroupItem(logsListBox.SelectedIndex, i);
                if (item != null)
                {
                    ViewLogListBox.Items.Add(item);
                }
            }
        }

        /// <summary>
        /// Exception items open ExceptionForm_debug with details rebuilt from the log. Other items
        /// with several lines show them all in a message box. Single-line items do nothing, since
        /// their line is already visible.
        /// </summary>
        private void ViewLogListBox_DoubleClick(object sender, EventArgs e)
        {

            if (ViewLogListBox.SelectedIndex < 0)
            {
                return;
            }

            TraceLogFileItem item = (TraceLogFileItem) ViewLogListBox.Items[ViewLogListBox.SelectedIndex];
            
            if (item.IsException())
            {
                ExceptionForm_debug f = new ExceptionForm_debug();
                f.HandledException = null;
                f.HandledExceptionFromLog = item.GenerateExceptionInfo();
                f.ShowDialog();
                return;
            }

            // Display the contents of the selected item (if not exception)...
            if (item.Content.Count > 1)
            {
                string cont = "";

                foreach (string str in item.Content)
                {
                    // Lines are joined with a trailing newline each, e.g. two lines "a" and "b"
                    // give "a\nb\n".
                    cont = cont + str + "\n"; 
                }

                // Every switch branch overwrites this initial title.
                string DialogTitle = "LogInfo: ";

                switch (item.Type)
                {
                    case TraceLogFileItem.ItemType.Error:
                        DialogTitle = "Error";
                        break;
                    case TraceLogFileItem.ItemType.Warning:
                        DialogTitle = "Warning";
                        break;
                    case TraceLogFileItem.ItemType.Info:
                        DialogTitle = "Info";
                        break;
                    case TraceLogFileItem.ItemType.Log:
                        DialogTitle = "Log";
                        break;
                    default:
                        DialogTitle = "Unknown trace log item";
                        break;
                }

                MessageBox.Show(cont, DialogTitle);
            }
        }

        private void logsListBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            // if the return key is pressed then select the details
            if ((e.KeyChar == (char)(Keys.Return)) && (ViewLogListBox.Items.Count > 0))
            {
                ViewLogListBox.SelectedIndex = 0;
                ViewLogListBox.Focus();
                e.Handled = true;
            }
        }

        private void ViewLogListBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Return behaves like a double-click on the selected entry and is always marked
            // handled, even with nothing selected.
            if (e.KeyChar == (char)(Keys.Return))
            {
                if (ViewLogListBox.SelectedIndex != -1)
                {
                    this.ViewLogListBox_DoubleClick(sender, e);
                }
                e.Handled = true;
                return;
            }
            // Backspace returns focus to the group list.
            if (e.KeyChar == (char)(Keys.Back))
            {
                logsListBox.Focus();
                e.Handled = true;
            }
        }

        private void ViewLogListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Redraw for the BackgroundColor purpose.
            this.Refresh();
        }

        private void treeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            ViewLogListBox.Items.Clear();
            // The "Items" root node stands for no group and leaves the list empty.
            if (treeView.SelectedNode.Parent == null)
            {
                return;
            }

            int count = _log.GetLogGroupItemsCount(treeView.SelectedNode.Index);

            // Add the items
            for (int i = 0; i < count; i++)
            {
                TraceLogFileItem item = _log.GetLogGroupItem(treeView.SelectedNode.Index, i);
                if (item != null)
                {
                    ViewLogListBox.Items.Add(item);
                }
            }
        }    
    }
}
