using System.Windows.Forms;

namespace DRATEVEL
{/// <summary>
 /// Reports the progress of actions, each given as a main task and a sub task.
 /// </summary>
    public interface ActionProgress
    {
        /// <summary>
        /// Creates the progress display for the given parent form.
        /// </summary>
        /// <param name="parent"></param>
        void Create(Form parent);

        /// <summary>
        /// Destroys the progress display.
        /// </summary>
        void Destroy();

        /// <summary>
        /// Adds an action with its main task and sub task.
        /// </summary>
        /// <param name="mainTaskName"></param>
        /// <param name="subTaskName"></param>
        void AddAction(string mainTaskName, string subTaskName);
    }
}
