/*
 * Manages tabs: opens a tab for a URI, removes a given tab or closes other tabs, and exposes the
 * observable tab list and the selected tab.
 */
namespace Client.UI.Portable.ViewModels
{
    using Cirrious.MvvmCross.ViewModels;
    using System.Collections.ObjectModel;

    public interface INavigationViewModel
    {
        void NewTab(string uri);

        void RemoveTab(TabViewModel tab);

        ObservableCollection<TabViewModel> Tabs { get; }

        TabViewModel SelectedTab { get; }

        void CloseOtherTabs();
    }
}
