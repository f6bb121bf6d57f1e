/*
 * Runs the collection page end to end through an AppHarness, which starts the app, logs in and can
 * stop or restart the server. The tests check how loaded items are grouped and flagged, and
 * reloading from the disk cache while the server is down. They also check the path with caching
 * turned off, search filtering, and refresh. The last cases are the load error shown when neither
 * the server nor the cache can supply data, and a refresh after another tab has logged out. Each
 * test owns its harness in a using block, and a test that stops the server starts it again before
 * disposal.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Cirrious.CrossCore;
using Client.DataProviders.Portable.Interfaces;
using Client.UI.Portable.ViewModels;
using Portable.Localization;
using Xunit;

namespace Client.UI.Portable.Tests
{
    public class CollectionTests
    {
        [Fact]
        public void LoadListsSubscriptionsWithItemsAndCachesThem()
        {
            using (var h = new AppHarness())
            {
                h.StartApp();
                var collection = h.Login();

                // Only the first group's items are compared here; the second group's titles are
                // checked in WithoutCacheItemsComeFromServer.
                Assert.Equal(new[] { "Библиотека", "Пробные" }, collection.CollectionGroups.Select(g => g.Subscription.Name));
                Assert.Equal(new[] { "Путеводитель", "Руководство" }, collection.CollectionGroups[0].ContentItems.Select(i => i.Title));
                var book = h.Item("Руководство");
                // Author names are joined with a bare comma, with no space after it.
                Assert.Equal("А. Автор,Б. Соавтор", book.AuthorsJoined);
                Assert.NotNull(book.CoverImage);
                // All four flags are checked in one assertion, so a failure does not show which
                // flag was set.
                Assert.False(book.IsBound || book.IsDownloaded || book.IsDemo || book.IsLocked);
                Assert.True(h.Item("Демо-версия").IsDemo);
                Assert.True(h.Item("Закрытая книга").IsLocked);
                // Under default settings a successful login leaves the collection cached, which
                // the restart test depends on.
                Assert.True(h.State.IsCollectionCached);
            }
        }

        [Fact]
        public void RestartLoadsFromCacheWithServerStopped()
        {
            using (var h = new AppHarness())
            {
                h.StartApp();
                h.Login();
                // With the server stopped, the second StartApp can only rely on what the first
                // session cached.
                h.StopServer();

                h.StartApp();

                // The predicate waits until the groups are populated, not just until the page is
                // shown.
                var collection = h.WaitPage<CollectionViewModel>(c => c.CollectionGroups != null);
                // Four items in total: two in each group.
                Assert.Equal(4, collection.CollectionGroups.Sum(g => g.ContentItems.Count));
                // The cover must come from the cached Covers data, because the server is
                // unreachable.
                Assert.NotNull(h.Item("Руководство").CoverImage);
                Assert.Empty(h.Errors);
                h.StartServer();
            }
        }

        [Fact]
        public void WithoutCacheItemsComeFromServer()
        {
            using (var h = new AppHarness())
            {
                // The settings callback turns off caching before the app starts, so the groups
                // must come from the server.
                h.StartApp(settings => settings.UseCache = false);
                var collection = h.Login();

                Assert.Equal(new[] { "Демо-версия", "Закрытая книга" }, collection.CollectionGroups[1].ContentItems.Select(i => i.Title));
                // Each item carries the id of its subscription; s2 is the one behind the second
                // group.
                Assert.Equal("s2", h.Item("Демо-версия").SubscriptionId);
                Assert.True(h.Item("Демо-версия").IsDemo);
                Assert.False(h.State.IsCollectionCached);
                // Even with caching off, cache.json is written, but with an empty subscription
                // list and no Covers folder.
                var cache = Path.Combine(h.DataFolder, "Client.UI.Portable", "Cache");
                Assert.Contains("\"Subscriptions\":[]", File.ReadAllText(Path.Combine(cache, "cache.json")));
                Assert.False(Directory.Exists(Path.Combine(cache, "Covers")));
            }
        }

        [Fact]
        public void SearchKeepsMatchingItemsInNonEmptyGroups()
        {
            using (var h = new AppHarness())
            {
                h.StartApp();
                var collection = h.Login();

                // Filtering takes effect as soon as SearchTerm is set: "руко" matches only
                // Руководство, and groups left empty are dropped, so a single group remains.
                collection.SearchTerm = "руко";
                var group = Assert.Single(collection.CollectionGroups);
                Assert.Equal("Руководство", Assert.Single(group.ContentItems).Title);

                // Clearing the term restores all four items.
                collection.SearchTerm = string.Empty;
                Assert.Equal(4, collection.CollectionGroups.Sum(g => g.ContentItems.Count));
            }
        }

        [Fact]
        public void RefreshLoadsWhatChangedOnServer()
        {
            using (var h = new AppHarness())
            {
                h.StartApp();
                var collection = h.Login();
                Assert.False(h.Item("Руководство").IsBound);
                // The item is bound on the server outside the view model, so only a refresh can
                // make the change visible.
                Mvx.Resolve<IBundleProvider>().Bind("s1", "l1", h.State.DeviceSerialNumber).Wait();
                var canRefresh = new List<bool>();
                // Records CanExecute each time it changes, to see the command disable itself
                // during the refresh and enable again afterwards.
                collection.RefreshCommand.CanExecuteChanged += (sender, e) => canRefresh.Add(collection.RefreshCommand.CanExecute());

                collection.RefreshCommand.Execute();

                AppHarness.Wait(() => !collection.IsLoading && h.Item("Руководство").IsBound);
                Assert.True(h.State.IsCollectionCached);
                // Exactly two changes: false when the refresh starts and true when it ends.
                Assert.Equal(new[] { false, true }, canRefresh);
            }
        }

        [Fact]
        public void LoadWithServerStoppedAndNothingCachedShowsError()
        {
            using (var h = new AppHarness())
            {
                // The first session runs with caching off, so the restart with the server down has
                // neither a cache nor a server to load from.
                h.StartApp(settings => settings.UseCache = false);
                h.Login();
                h.StopServer();

                h.StartApp();

                // WaitError returns the text reported under the collection-loading heading; that
                // text must name the host the app tried to reach.
                var error = h.WaitError(ErrorMessages.AtCollectionLoading);
                Assert.Contains("127.0.0.1", error);
                h.StartServer();
            }
        }

        [Fact]
        public void RefreshAfterLogoutInAnotherTabShowsLogin()
        {
            using (var h = new AppHarness())
            {
                h.StartApp();
                var collection = h.Login();
                // The original tab is kept so it can be reselected after the other tab logs out,
                // which leaves its page stale.
                var collectionTab = h.Main.Navigation.SelectedTab;
                h.Main.Navigation.NewTabCommand.Execute(Client.Core.Portable.Helpers.UriHelper.CollectionUri);
                // Waits for a collection page other than the first one, which is the page in the
                // new tab, and logs out from it.
                h.WaitPage<CollectionViewModel>(c => c != collection).LogoutRequestCommand.Execute();
                h.WaitPage<LoginViewModel>();

                h.Main.Navigation.OpenTabCommand.Execute(collectionTab);
                // Refreshing the stale page must replace that tab's page with the login page while
                // the same tab stays selected.
                collection.RefreshCommand.Execute();

                AppHarness.Wait(() => collectionTab.Page.ViewModel is LoginViewModel);
                Assert.Same(collectionTab, h.Main.Navigation.SelectedTab);
            }
        }
    }
}
