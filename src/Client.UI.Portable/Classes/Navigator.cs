using System.Threading.Tasks;
using Cirrious.CrossCore;
using Client.UI.Portable.Enums;
using Client.UI.Portable.Interfaces;
using Client.UI.Portable.ViewModels;

namespace Client.UI.Portable.Classes
{
    public class Navigator : INavigator
    {
        /// <summary>
        /// Self: pushes the URI on the history of the page shown; NewTab: opens it in a new tab.
        /// </summary>
        public async Task Navigate(string uri, Target target)
        {
            var mainViewModel = Mvx.Resolve<IMainViewModel>();
            if (target == Target.NewTab)
            {
                mainViewModel.Navigation.NewTab(uri);
            }
            else
            {
                mainViewModel.Page.History.Push(uri);
            }
        }
    }
}
