/*
 * Covers the tab and history model of the main navigation, and the rules that map URIs to view
 * model types. The tests open, select and close tabs, go back through a tab's history, and check
 * that pages needing login show the login page instead. The resolver is also queried directly
 * after the logged-in flag is set on the app state.
 */
using System;
using Cirrious.CrossCore;
using Client.Core.Portable.Helpers;
using Client.UI.Portable.Classes;
using Client.UI.Portable.Interfaces;
using Client.UI.Portable.ViewModels;
using Portable.Localization;
using Xunit;

namespace Client.UI.Portable.Tests
{
    public class NavigationTests
    {
        [Fact]
        public void StartShowsLoginPageInOneSelectedTab()
        {
            using (var h = new AppHarness())
            {
                h.StartApp();

                var login = h.WaitPage<LoginViewModel>();
                Assert.Equal(AppStrings.LoginTitle, login.Title);
                Assert.Single(h.Main.Navigation.Tabs);
                Assert.Same(h.Main.Navigation.Tabs[0], h.Main.Navigation.SelectedTab);
            }
        }

        [Fact]
        public void TabsOpenSelectCloseAndCloseOthers()
        {
            using (var h = new AppHarness())
            {
                h.StartApp();
                var navigation = h.Main.Navigation;
                var login = h.WaitPage<LoginViewModel>();

                // A new tab is appended and selected at once.
                navigation.NewTabCommand.Execute("about:blank");
                Assert.Equal(2, navigation.Tabs.Count);
                Assert.Same(navigation.Tabs[1], navigation.SelectedTab);
                h.WaitPage<BlankViewModel>();

                navigation.OpenTabCommand.Execute(navigation.Tabs[0]);
                Assert.Same(login, h.Main.Page);

                navigation.NewTabCommand.Execute("about:blank");
                // Closing the selected last tab selects the tab before it.
                navigation.Tabs[2].CloseCommand.Execute();
                Assert.Equal(2, navigation.Tabs.Count);
                Assert.Same(navigation.Tabs[1], navigation.SelectedTab);

                navigation.NewTabCommand.Execute("about:blank");
                navigation.OpenTabCommand.Execute(navigation.Tabs[1]);
                var kept = navigation.SelectedTab;
                // Closing other tabs keeps only the selected one.
                navigation.CloseOtherTabsCommand.Execute();
                Assert.Single(navigation.Tabs);
                Assert.Same(kept, navigation.Tabs[0]);

                // Closing the only tab never leaves zero tabs: a new tab whose home is about:blank
                // replaces it.
                kept.CloseCommand.Execute();
                Assert.Single(navigation.Tabs);
                Assert.NotSame(kept, navigation.Tabs[0]);
                Assert.Equal("about:blank", navigation.Tabs[0].HomeAddress);
                h.WaitPage<BlankViewModel>();
            }
        }

        [Fact]
        public void HistoryGoesBackAndFirstPageBackClosesTab()
        {
            using (var h = new AppHarness())
            {
                h.StartApp();
                var navigation = h.Main.Navigation;
                var login = h.WaitPage<LoginViewModel>();

                login.NavigateCommand.Execute(UriHelper.SettingsUri);
                var settings = h.WaitPage<SettingsViewModel>();
                Assert.True(settings.BackCommand.CanExecute());
                settings.BackCommand.Execute();
                // Going back returns the same login view model instance rather than a new one.
                Assert.Same(login, h.Main.Page);

                navigation.NewTabCommand.Execute("about:blank");
                var blank = h.WaitPage<BlankViewModel>();
                // A tab's first page has no history, so BackCommand is disabled. Calling Back
                // directly still closes the tab and returns to the login tab.
                Assert.False(blank.BackCommand.CanExecute());
                blank.Back();
                Assert.Single(navigation.Tabs);
                Assert.Same(login, h.Main.Page);

                // A History built over the current tab still navigates after Clear, and the pushed
                // URI becomes its current page.
                var history = new History(navigation.SelectedTab);
                history.Push(UriHelper.SettingsUri);
                history.Clear().Wait();
                history.Push(UriHelper.SettingsUri);
                Assert.IsType<SettingsViewModel>(history.CurrentPage.ViewModel);
            }
        }

        [Fact]
        public void PageNeedingLoginShowsLoginPage()
        {
            using (var h = new AppHarness())
            {
                h.StartApp();
                h.WaitPage<LoginViewModel>();

                // The feed needs login, so the new tab shows the login page instead.
                h.Main.Navigation.NewTabCommand.Execute(UriHelper.FeedUri);

                Assert.Equal(2, h.Main.Navigation.Tabs.Count);
                h.WaitPage<LoginViewModel>();
            }
        }

        /// <summary>
        /// Logged out, the collection and bundle URIs resolve to login, while settings and blank
        /// pages do not need it. Logged in, the login URI resolves to the collection and an http
        /// PDF address resolves to the content page.
        /// </summary>
        [Theory]
        [InlineData(false, UriHelper.CollectionUri, typeof(LoginViewModel))]
        [InlineData(false, "bundle://c1", typeof(LoginViewModel))]
        [InlineData(false, UriHelper.SettingsUri, typeof(SettingsViewModel))]
        [InlineData(false, "about:blank", typeof(BlankViewModel))]
        [InlineData(true, UriHelper.LoginUri, typeof(CollectionViewModel))]
        [InlineData(true, UriHelper.FeedUri, typeof(FeedViewModel))]
        [InlineData(true, "about:blank", typeof(BlankViewModel))]
        [InlineData(true, "http://example.org/book.pdf", typeof(ContentViewModel))]
        public void ResolverRules(bool loggedIn, string uri, Type expected)
        {
            using (var h = new AppHarness())
            {
                h.StartApp();
                // The flag is set directly on the state after start, so only the resolver's
                // reading of it is tested.
                h.State.IsUserLoggedIn = loggedIn;

                Assert.Equal(expected, Mvx.Resolve<IViewModelTypeResolver>().Resolve(uri));
            }
        }
    }
}
