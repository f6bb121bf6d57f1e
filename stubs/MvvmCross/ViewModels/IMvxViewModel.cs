// Stand-in for MvvmCross 3's IMvxViewModel.
namespace Cirrious.MvvmCross.ViewModels
{
    /// <summary>
    /// Declares only Start; the MvvmCross interface also has Init, ReloadState, SaveState and
    /// RequestedBy.
    /// </summary>
    public interface IMvxViewModel
    {
        void Start();
    }
}
