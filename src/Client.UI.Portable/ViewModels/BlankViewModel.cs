/*
 * Page that only sets a localized title, which also reaches the tab if one is attached, and marks
 * itself loaded.
 */
using System.Threading.Tasks;
using Portable.Localization;

namespace Client.UI.Portable.ViewModels
{
    public class BlankViewModel : PageViewModel
    {
        public override async Task Load()
        {
            Title = AppStrings.BlankTitle;
            // Overriding replaces the base Load, so the flag must be set here.
            IsLoaded = true;
        }
    }
}
