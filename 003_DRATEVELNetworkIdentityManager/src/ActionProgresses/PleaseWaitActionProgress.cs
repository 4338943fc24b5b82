/*
 * Shows a small wait dialog centred over a parent form, counting nested Create calls so that only
 * the last matching Destroy closes it; AddAction does nothing here.
 */
using System.Windows.Forms;

namespace DRATEVEL.NetworkIdentityManager.ActionProgresses
{
    internal class PleaseWaitActionProgress : ActionProgress
    {
        private TinyPleaseWaitDlg _splashDlg;
        private int _createCalls = 0;

        public void Create(Form parent)
        {
            _createCalls++;

            // A nested call only raises the count and reuses the dialog already shown.
            if (_splashDlg != null) return;

            _splashDlg = new TinyPleaseWaitDlg();
            _splashDlg.StartPosition = FormStartPosition.Manual;
            // Centres over the parent, for example a 400-wide parent at Left 100 with a 200-wide
            // dialog gives X = 100 + (400 - 200) / 2 = 200.
            _splashDlg.Location = new System.Drawing.Point(parent.Left +
                (parent.Size.Width - _splashDlg.Width) / 2,
                parent.Top +
                (parent.Size.Height - _splashDlg.Height) / 2);
            _splashDlg.Show(parent);
            _splashDlg.Refresh();
        }

        public void Destroy()
        {
            if (_splashDlg != null)
            {
                _createCalls--;

                // The dialog closes only once every Create has been matched by a Destroy.
                if (_createCalls <= 0)
                {
                    _splashDlg.Close();
                    _splashDlg = null;
                    _createCalls = 0;
                }
            }
        }

        public void AddAction(string mainTaskName, string subTaskName) { }
    }
}
