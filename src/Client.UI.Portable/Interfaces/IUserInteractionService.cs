/*
 * Shows messages and yes/no dialogs. Dialog answers are passed as functions returning tasks, and
 * one overload takes only the yes action.
 */
namespace Client.UI.Portable.Interfaces
{
    using System;
    using System.Threading.Tasks;

    public interface IUserInteractionService
    {
        void ShowMessage(string title, string text);

        void ShowInfoMessage(string text);

        void ShowErrorMessage(string text);

        void ShowDialog(string title, string text, Func<Task> yesTask, Func<Task> noTask);

        void ShowDialog(string title, string text, Func<Task> yesTask);
    }
}
