
/*
 * Page view model that adds no members to PageViewModel.
 */
namespace Client.UI.Portable.ViewModels
{
    public class SettingsViewModel : PageViewModel
    {
    }
}
