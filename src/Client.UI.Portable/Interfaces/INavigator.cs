/*
 * Navigates asynchronously to a URI in the requested target.
 */
namespace Client.UI.Portable.Interfaces
{
    using System.Threading.Tasks;
    using Client.UI.Portable.Enums;

    public interface INavigator
    {
        Task Navigate(string uri, Target target);
    }
}
