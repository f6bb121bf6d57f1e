/*
 * Prints the host's messages to the console and answers every dialog with yes by running its yes
 * task to completion. The no task is never run.
 */
using System;
using System.Threading.Tasks;
using Client.UI.Portable.Interfaces;

namespace Host
{
    /// <summary>
    /// The host's messages and dialogs on the console; a dialog is answered yes.
    /// </summary>
    public class ConsoleUserInteractionService : IUserInteractionService
    {
        public void ShowMessage(string title, string text)
        {
            Console.WriteLine("{0}: {1}", title, text);
        }

        public void ShowInfoMessage(string text)
        {
            Console.WriteLine(text);
        }

        public void ShowErrorMessage(string text)
        {
            Console.WriteLine("! " + text);
        }

        public void ShowDialog(string title, string text, Func<Task> yesTask, Func<Task> noTask)
        {
            Console.WriteLine("{0}: {1} - yes", title, text);
            // Wait blocks the caller until the yes task ends, so the dialog returns only after
            // that work is done.
            yesTask().Wait();
        }

        public void ShowDialog(string title, string text, Func<Task> yesTask)
        {
            ShowDialog(title, text, yesTask, null);
        }
    }
}
