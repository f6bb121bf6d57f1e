/*
 * Keeps the list of open tabs and which one is selected, and exposes commands that bindings can
 * call to open, create and close tabs. NewTab and OpenTab both go through SelectTab, which
 * unfocuses the old selection, sets SelectedTab and, if asked, hides the panel by clearing
 * IsVisible. A closing tab calls back into RemoveTab, which selects a neighbouring tab or creates
 * a blank one when none remain. The constructor registers the instance with Mvx as the
 * INavigationViewModel singleton.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Input;
using Cirrious.MvvmCross.ViewModels;
using Cirrious.CrossCore;
using Client.UI.Portable.Interfaces;
using Portable.Localization;

namespace Client.UI.Portable.ViewModels
{
    public class NavigationViewModel : BaseViewModel, INavigationViewModel
    {
        public NavigationViewModel()
        {
			Tabs = new ObservableCollection<TabViewModel>();
			NewTabCommand = new MvxCommand<string>(NewTab, CanNewTab);
			OpenTabCommand = new MvxCommand<TabViewModel>(OpenTab, CanOpenTab);
			NewBlankTabCommand = new MvxCommand(NewBlankTab, CanNewBlankTab);
			CloseOtherTabsCommand = new MvxCommand(CloseOtherTabs, CanCloseOtherTabs);
            Mvx.RegisterSingleton<INavigationViewModel>(this);
		}

		TabViewModel _selectedTab;

        public TabViewModel SelectedTab
        {
			get { return _selectedTab; }
			set
			{
				_selectedTab = value;
				RaisePropertyChanged(() => SelectedTab);
			}
        }

        public bool CanCloseOtherTabs()
        {
            return true;
        }

        public void CloseOtherTabs()
        {
            // ToList takes a snapshot because each Close calls RemoveTab, which removes from Tabs;
            // enumerating the live collection while it changes would throw.
            foreach (var tab in Tabs.Where(t => t != SelectedTab).ToList())
            {
                tab.Close();
            }
        }

		bool _isVisible;

		public bool IsVisible
		{
			get { return _isVisible; }
			set
			{
				_isVisible = value;
				RaisePropertyChanged(() => IsVisible);
			}
		}

		ObservableCollection<TabViewModel> _tabs;

		public ObservableCollection<TabViewModel> Tabs
        {
			get { return _tabs; }
			set
            {
				_tabs = value;
				RaisePropertyChanged(() => Tabs);
            }
        }

		private bool CanOpenTab(TabViewModel tab)
		{
			return true;
		}

		public void OpenTab(TabViewModel tab)
		{
			OpenTab(tab, true);
		}

		protected internal void OpenTab(TabViewModel tab, bool hideAfterSelect)
		{
			// Choosing the tab that is already selected does not refocus it; it only hides the
			// panel when asked.
			if (SelectedTab == tab)
			{
				if (hideAfterSelect)
				{
					IsVisible = false;
				}

				return;
			}

			SelectTab(tab, hideAfterSelect);
			SelectedTab.Focus();
		}

        public ICommand OpenTabCommand { get; set; }

		private bool CanNewBlankTab()
		{
			return true;
		}

		public void NewBlankTab()
		{
			NewTab("about:blank", false);
		}

		public MvxCommand NewBlankTabCommand { get; set; }

		private bool CanNewTab(string uri)
		{
			return true;
		}

		public void NewTab(string uri)
		{
			NewTab(uri, true);
		}

		protected internal void NewTab(string uri, bool hideAfterSelect)
		{
			var tab = new TabViewModel(this, uri);
			// The tab is added before it is selected so that its Index, looked up in Tabs, is
			// valid; Start then pushes the home address into its history.
			Tabs.Add(tab);

			SelectTab(tab, hideAfterSelect);

			tab.Start();
		}

        public void SelectTab(TabViewModel tab, bool hideAfterSelect)
        {
            // This is null before any tab has been selected, for example on the first NewTab.
            if (SelectedTab != null)
            {
                SelectedTab.Unfocus();
            }

            SelectedTab = tab;

            if (hideAfterSelect)
            {
                IsVisible = false;
            }
        }

		public void RemoveTab(TabViewModel tab)
		{
			// Index is looked up in Tabs, so it must be read before Remove. For example, removing
			// the selected tab at index 2 of four then opens Tabs[1], and removing index 0 opens
			// the new Tabs[0].
			var tabIndex = tab.Index;
			var wasSelected = (SelectedTab == tab);
			var isFirstTab = (tabIndex == 0);

			Tabs.Remove(tab);

			var haveTabs = Tabs.Count > 0;
            if (haveTabs)
            {
                if (wasSelected)
                {
					OpenTab(isFirstTab ? Tabs[0] : Tabs[tabIndex - 1], false);
                }
    			else
    			{
    				RaisePropertyChanged(() => SelectedTab);
                }    	
			}
			else
			{
				// Removing the last tab replaces it with a blank one, so RemoveTab never leaves
				// Tabs empty.
				NewTab("about:blank", false);
			}
		}

        public MvxCommand CloseOtherTabsCommand { get; set; }

		public MvxCommand<string> NewTabCommand { get; set; }
	}
}
