using Client.UI.Portable.Collections;

namespace Client.UI.Portable.ViewModels
{
    public class SettingsViewModel : PageViewModel
    {
    }
}
