/*
 * Navigation surface where each action has a matching Can check; Navigate takes an optional URI
 * and Target, to open in the same page or in a new tab.
 */
namespace Client.UI.Portable.Interfaces
{
    using Client.UI.Portable.Enums;

    public interface INavigatingObject
    {
        bool CanNavigate(string uri, Target target);

        void Navigate(string uri, Target target);

        bool CanNavigate(string uri);

        void Navigate(string uri);

        void Navigate();

        bool CanNavigate();

        bool CanBack();

        void Back();

        bool CanForward();

        void Forward();
    }
}
