/*
 * Main screen contract: navigation plus the page view model currently shown.
 */
namespace Client.UI.Portable.ViewModels
{
    public interface IMainViewModel
    {
        NavigationViewModel Navigation { get; }

        PageViewModel Page { get; set; }
    }
}
