/*
 * Root view model that holds the navigation view model and the page currently shown, raising a
 * change notification when either is replaced. The constructor registers this instance as the
 * IMainViewModel singleton, so code resolving that interface afterwards gets this object.
 */
using Cirrious.CrossCore;
using Portable.Core.Models;

namespace Client.UI.Portable.ViewModels
{
	public class MainViewModel : BaseViewModel, IMainViewModel
	{
		private NavigationViewModel _navigation;
		private PageViewModel _page;

		public MainViewModel()
		{
			Navigation = Mvx.IocConstruct<NavigationViewModel>();

			Mvx.RegisterSingleton<IMainViewModel>(this);
		}

		public NavigationViewModel Navigation
		{
			get
			{
				return _navigation;
			}
			set
			{
				_navigation = value;
				RaisePropertyChanged(() => Navigation);
			}
		}

		public PageViewModel Page
		{
			get
			{
				return _page;
			}
			set
			{
				_page = value;
				RaisePropertyChanged(() => Page);
			}
		}
	}
}
