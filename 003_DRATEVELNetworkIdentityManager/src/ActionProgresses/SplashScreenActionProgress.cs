/*
 * Shows a progress dialog owned by a parent form and updates its task labels, counting nested
 * Create calls so the dialog opens once and closes only on the last matching Destroy.
 */
using System.Windows.Forms;

namespace DRATEVEL.NetworkIdentityManager.ActionProgresses
{
    internal class SplashScreenActionProgress : ActionProgress
    {
        private PleaseWaitDlg _splashDlg;
        private int _createCalls = 0;
        
        public void Create(Form parent)
        {
            _createCalls++;
            
            // Later nested calls only raise the count and reuse the open dialog.
            if (_splashDlg != null) return;

            _splashDlg = new PleaseWaitDlg();
            _splashDlg.Show(parent);
            _splashDlg.Refresh();
        }

        public void Destroy()
        {
            if (_splashDlg != null)
            {
                _createCalls--;

                if (_createCalls <= 0)
                {
                    _splashDlg.Close();
                    _splashDlg = null;
                    _createCalls = 0;
                }
            }
        }

        public void AddAction(string mainTaskName, string subTaskName)
        {
            // Updates are ignored while no dialog is open; a null name leaves that label as it
            // was.
            if (_splashDlg == null) return;
            if (mainTaskName != null) _splashDlg.CurrentTaskLabel = mainTaskName;
            if (subTaskName != null) _splashDlg.CurrentSubTaskLabel = subTaskName;
            _splashDlg.Refresh();
        }
    }
}
