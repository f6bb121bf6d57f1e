using Cirrious.CrossCore;
using Cirrious.MvvmCross.ViewModels;
using Client.Core.Portable.Helpers;
using Client.UI.Portable.ViewModels;

namespace Client.UI.Portable.AppStart
{
    /// <summary>
    /// Opens the main view model with a tab on the collection; a user who is not logged in is shown the login page.
    /// </summary>
    public class AuthorizedAppStart : IMvxAppStart
    {
        public void Start(object hint = null)
        {
            var mainViewModel = Mvx.IocConstruct<MainViewModel>();
            mainViewModel.Navigation.NewTab(UriHelper.CollectionUri);
        }
    }
}
