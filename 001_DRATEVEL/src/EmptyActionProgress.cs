/*
 * Implements ActionProgress with methods that do nothing, so progress-reporting code can run
 * without any display.
 */
using System;
using System.Windows.Forms;

namespace DRATEVEL
{/// <summary>
 /// Action progress that shows nothing.
 /// </summary>
    public class EmptyActionProgress : ActionProgress
    {
        public void Create(Form parent)
        {

        }

        public void Destroy()
        {

        }

        public void AddAction(string mainTaskName,string subTaskName)
        {

        }

    }
}
