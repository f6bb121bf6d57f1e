/*
 * Runs the social feed against a live server with two accounts. One is the harness user, whose
 * provider is resolved from the Mvx container; the other is a second user that Boris logs in
 * through a direct REST call. Helpers open the feed from any page and create posts. The tests then
 * check ordering, share targets, offline posting, automatic refresh, comments, delete rights, and
 * how PDF selections become post bindings. Tests that stop the server restart it before the
 * harness is disposed, and the last test is a serialization round trip that needs no harness.
 */
using System.Linq;
using Cirrious.CrossCore;
using Client.Core.Portable.Classes;
using Client.Core.Portable.Interfaces;
using Client.Core.Portable.Models;
using Client.DataProviders.Portable.Classes.RestApi;
using Client.DataProviders.Portable.Interfaces;
using Client.UI.Portable.ViewModels;
using Newtonsoft.Json.Linq;
using Portable.Localization;
using Xunit;

namespace Client.UI.Portable.Tests
{
    public class FeedTests
    {
        /// <summary>
        /// Builds its own AppState and RestApi, and blocks on the auth request, storing the
        /// returned token in that state. The provider returned acts as the second user, independent
        /// of the app's logged-in session.
        /// </summary>
        static ISocialProvider Boris()
        {
            var state = new AppState();
            var api = new RestApi(Mvx.Resolve<IAppSettings>(), state);
            state.Token = (string)api.Post<JObject>("auth", new AuthorizationRequest { Login = "boris", Password = "boris-pass" }).Result["Token"];
            return new RestApiSocialProvider(api);
        }

        /// <summary>
        /// Runs the page's feed command and waits for a feed page that differs from the source page
        /// and has finished loading, so passing a feed page yields a freshly opened one.
        /// </summary>
        static FeedViewModel OpenFeed(PageViewModel page, AppHarness h)
        {
            page.NavigateToFeedCommand.Execute();
            return h.WaitPage<FeedViewModel>(f => f != page && !f.IsLoading);
        }

        /// <summary>
        /// Creates a post with no binding, blocks on the task and returns the server id.
        /// </summary>
        static string PostOf(ISocialProvider social, string data)
        {
            return social.CreatePost(data, null).Result.Id;
        }

        [Fact]
        public void FeedShowsPostsNewestFirstAndShareTargets()
        {
            using (var h = new AppHarness())
            {
                h.StartApp();
                var collection = h.Login();
                var boris = Boris();
                // Boris posts first and the harness user posts last, so newest-first order puts
                // the harness user's post on top.
                var borisPost = PostOf(boris, "от Бориса");
                // Sharing to g1 is what later shows up as "Читатели" in SharedTo.
                boris.SharePostToGroup(borisPost, "g1").Wait();
                boris.CreatePostComment(borisPost, "комментарий").Wait();
                PostOf(Mvx.Resolve<ISocialProvider>(), "от Анны");

                var feed = OpenFeed(collection, h);

                Assert.Equal(new[] { "от Анны", "от Бориса" }, feed.Posts.Select(p => p.Data));
                Assert.True(feed.Posts[0].IsMy);
                Assert.False(feed.Posts[1].IsMy);
                Assert.Equal("Борис Петров", feed.Posts[1].Author);
                Assert.Equal("комментарий", Assert.Single(feed.Posts[1].AllComments).Data);
                // SharedTo is the localized Available label, a colon and a space, then the target
                // name.
                Assert.Equal(AppStrings.Available + ": Читатели", feed.Posts[1].SharedTo);
                // The newest post is selected by default.
                Assert.Same(feed.Posts[0], feed.SelectedPost);
                // Here the group comes before the other user, and the current user is not offered
                // as a target.
                Assert.Equal(new[] { "Читатели", "Борис Петров" }, feed.NewPostSharing.AvailableItems.Select(i => i.Title));

                // With the server stopped, a newly opened feed still shows both posts and which
                // one is the user's own.
                h.StopServer();
                var cached = OpenFeed(feed, h);
                Assert.Equal(new[] { "от Анны", "от Бориса" }, cached.Posts.Select(p => p.Data));
                Assert.True(cached.Posts[0].IsMy);
                h.StartServer();
            }
        }

        [Fact]
        public void AddPostSharedToPickedTargetsAndQueuedWhenOffline()
        {
            using (var h = new AppHarness())
            {
                h.StartApp();
                var feed = OpenFeed(h.Login(), h);
                var sharing = feed.NewPostSharing;
                var group = sharing.AvailableItems.Single(i => i.Title == "Читатели");
                var user = sharing.AvailableItems.Single(i => i.Title == "Борис Петров");
                // AddPost stays disabled while the post text is empty.
                Assert.False(feed.AddPostCommand.CanExecute());

                feed.NewPostData = "новое";
                // SelectedItems is cleared directly rather than through a command, and the user
                // must still be offered afterwards.
                sharing.SelectItemCommand.Execute(user);
                sharing.SelectedItems.Clear();
                Assert.Contains(user, sharing.AvailableItems);
                // The final selection is the group alone, because the user is selected and then
                // removed through RemoveItemCommand.
                sharing.SelectItemCommand.Execute(group);
                sharing.SelectItemCommand.Execute(user);
                sharing.RemoveItemCommand.Execute(user);
                Assert.Contains(user, sharing.AvailableItems);
                feed.AddPostCommand.Execute();

                // Waits for the add to finish and the post to appear.
                AppHarness.Wait(() => !feed.IsAddPostProcess && feed.Posts.Count == 1);
                Assert.Equal("новое", feed.Posts[0].Data);
                Assert.Equal(AppStrings.Available + ": Читатели", feed.Posts[0].SharedTo);
                Assert.Same(feed.Posts[0], feed.SelectedPost);
                // Boris sees exactly one post with exactly one share, and it targets g1.
                Assert.Equal("g1", Assert.Single(Assert.Single(Boris().GetPosts().Result).Shares).GroupId);

                // With the server down the post is still added and shown first in the list.
                h.StopServer();
                feed.NewPostData = "без связи";
                feed.AddPostCommand.Execute();
                AppHarness.Wait(() => !feed.IsAddPostProcess && feed.Posts.Count == 2);
                Assert.Equal("без связи", feed.Posts[0].Data);
                h.StartServer();

                // Opening the feed again once the server is back delivers the offline post, so
                // Boris can read it.
                OpenFeed(feed, h);
                Assert.Contains("без связи", Boris().GetPosts().Result.Select(p => p.Data));
            }
        }

        [Fact]
        public void RefreshBringsOtherUsersPostsAndComments()
        {
            using (var h = new AppHarness())
            {
                h.StartApp();
                var feed = OpenFeed(h.Login(), h);
                var boris = Boris();

                var postId = PostOf(boris, "свежее");
                // No refresh is triggered by hand: the open feed must pick up Boris's post by
                // itself, and Wait polls a ToList snapshot of Posts until it appears.
                var post = AppHarness.Wait(() => feed.Posts.ToList().FirstOrDefault(p => p.Id == postId));
                boris.CreatePostComment(postId, "ответ").Wait();
                AppHarness.Wait(() => post.AllComments.Count == 1);
                // A successful automatic refresh sets IsRefreshSuccess.
                Assert.True(feed.IsRefreshSuccess);

                h.StopServer();
                // After the server stops, a later refresh fails and clears the flag; the stored
                // error is shown only when ShowLastRefreshErrorCommand runs.
                AppHarness.Wait(() => !feed.IsRefreshSuccess);
                feed.ShowLastRefreshErrorCommand.Execute();
                h.WaitError(ErrorMessages.AtFeedRefreshing);
                h.StartServer();
            }
        }

        [Fact]
        public void CommentsAddDeleteExpandAndCollapse()
        {
            using (var h = new AppHarness())
            {
                h.StartApp();
                var collection = h.Login();
                PostOf(Mvx.Resolve<ISocialProvider>(), "пост");
                var post = OpenFeed(collection, h).Posts[0];
                // Adding a comment is disabled while its text is empty.
                Assert.False(post.AddCommentCommand.CanExecute());

                // Each comment is awaited before the next one is added, so the four are created in
                // a fixed order.
                for (var i = 1; i <= 4; i++)
                {
                    post.NewCommentData = "к" + i;
                    post.AddCommentCommand.Execute();
                    AppHarness.Wait(() => post.AllComments.Count == i && !post.IsAddCommentProcess);
                }

                // The collapsed list shows the three newest comments, newest first; expanding
                // shows all four, and collapsing trims back to three.
                Assert.Equal(new[] { "к4", "к3", "к2" }, post.Comments.Select(c => c.Data));
                post.ExpandCommentsCommand.Execute();
                Assert.Equal(4, post.Comments.Count);
                post.CollapseCommentsCommand.Execute();
                Assert.Equal(3, post.Comments.Count);

                // The delete reaches the server: Boris then reads three comments on the only post.
                post.AllComments[0].DeleteCommand.Execute();
                AppHarness.Wait(() => post.AllComments.Count == 3);
                Assert.Equal(3, Boris().GetPosts().Result.Single().Comments.Count);
            }
        }

        [Fact]
        public void OnlyOwnPostCanBeDeleted()
        {
            using (var h = new AppHarness())
            {
                h.StartApp();
                var collection = h.Login();
                PostOf(Boris(), "чужое");
                PostOf(Mvx.Resolve<ISocialProvider>(), "своё");
                var feed = OpenFeed(collection, h);
                var mine = feed.Posts.Single(p => p.IsMy);

                // Delete is disabled on another user's post; after the user's own post is deleted,
                // only Boris's post remains on the server.
                Assert.False(feed.Posts.Single(p => !p.IsMy).DeleteCommand.CanExecute());
                mine.DeleteCommand.Execute();

                AppHarness.Wait(() => !feed.Posts.Contains(mine));
                Assert.Equal("чужое", Boris().GetPosts().Result.Single().Data);
            }
        }

        [Fact]
        public void PdfSelectionBecomesPostBinding()
        {
            using (var h = new AppHarness())
            {
                h.StartApp();
                h.Login();
                h.Download("Руководство").OpenCommand.Execute();
                // The PDF page embeds its own feed, so the test waits until that feed has loaded.
                var pdf = h.WaitPage<PdfViewModel>(p => p.Feed.IsLoaded && !p.Feed.IsLoading);
                // Fractional values check that the rectangle survives storage unchanged.
                var rect = new RectF { X = 1.5f, Y = 2, Width = 30.25f, Height = 40 };

                pdf.NewSelection = new PdfSelectionViewModel { PageNumber = "2", Rect = rect };
                pdf.AcceptSelectionCommand.Execute();
                // Accepting a selection on page 2 gives the pending binding a title made of the
                // item title and the page.
                Assert.Equal("Руководство, стр. 2", pdf.Feed.NewBindingTitle);
                pdf.Feed.NewPostData = "смотрите";
                pdf.Feed.MoveBindingToLinkCommand.Execute();
                // The bundle link with its page query is appended to the post text after a space.
                Assert.Equal("смотрите bundle://c1/book.pdf?page=2", pdf.Feed.NewPostData);
                pdf.Feed.AddPostCommand.Execute();

                // Waits for the first post that has a server id.
                var post = AppHarness.Wait(() => pdf.Feed.Posts.ToList().FirstOrDefault(p => p.Id != null));
                var selection = PdfPostBinding.FromBinding(post.Binding).PdfSelection;
                // The binding decoded from the post carries the same rectangle, and its selection
                // becomes the active one.
                Assert.Equal(rect.ToString(), pdf.GetSelection(selection.Id).Rect.ToString());
                Assert.Equal(selection.Id, pdf.ActiveSelection.Id);

                pdf.NewSelection = new PdfSelectionViewModel { PageNumber = "3", Rect = rect };
                pdf.AcceptSelectionCommand.Execute();
                pdf.Feed.ClearBindingCommand.Execute();
                // Clearing the binding also discards the pending selection for page 3.
                Assert.Null(pdf.Feed.NewBinding);
                Assert.Null(pdf.NewSelection);
            }
        }

        [Fact]
        public void GlobalFeedPostOpensItsPdfWithPostSelected()
        {
            using (var h = new AppHarness())
            {
                h.StartApp();
                var collection = h.Login();
                h.Download("Руководство");
                var social = Mvx.Resolve<ISocialProvider>();
                var binding = new PdfPostBinding { PageNumber = "2", Type = "pdf:rect", PdfSelection = new PdfSelection { RectAsString = "1;2;3;4" } };
                // The binding is stored in Base64 under the bundle URI first, and the post then
                // refers to it by id.
                var bindingId = social.CreateContentBinding("bundle://c1/book.pdf", "pdf:rect", PostBinding.ToBase64(binding)).Result.Id;
                var postId = social.CreatePost("к странице", bindingId).Result.Id;

                // The feed holds only this post; navigating from it opens the PDF.
                OpenFeed(collection, h).Posts.Single().NavigateCommand.Execute();

                var pdf = h.WaitPage<PdfViewModel>(p => p.Feed.SelectedPost != null);
                Assert.Equal(string.Format("bundle://c1/book.pdf?postref={0}&page=1", postId), pdf.Uri);
                Assert.Equal(postId, pdf.Feed.SelectedPost.Id);
                // The PDF opens in a second tab with the post selected.
                Assert.Equal(2, h.Main.Navigation.Tabs.Count);
            }
        }

        [Fact]
        public void BindingRoundTripKeepsPdfSelectionWhole()
        {
            // Values such as 1e-7 and 123.456 check that RectAsString keeps every component exact
            // through the Base64 round trip.
            var rect = new RectF { X = 0.1f, Y = 1e-7f, Width = 123.456f, Height = 3 };
            var binding = new PdfPostBinding { PageNumber = "5", Title = "t", PdfSelection = new PdfSelection { RectAsString = rect.ToString(), IsActive = true } };

            // The binding is decoded as a plain PostBinding and then converted with FromBinding,
            // so the selection must survive the generic form.
            var plain = PostBinding.FromBase64<PostBinding>(PostBinding.ToBase64(binding));
            var back = PdfPostBinding.FromBinding(plain);

            // PageNumberAsInt is one less than PageNumber: "5" gives 4.
            Assert.Equal(4, plain.PageNumberAsInt);
            Assert.Equal(binding.PdfSelection.Id, back.PdfSelection.Id);
            Assert.True(back.PdfSelection.IsActive);
            Assert.Equal(new[] { rect.X, rect.Y, rect.Width, rect.Height },
                new[] { back.PdfSelection.Rect.X, back.PdfSelection.Rect.Y, back.PdfSelection.Rect.Width, back.PdfSelection.Rect.Height });
            // Each new PdfSelection gets its own distinct Id.
            Assert.NotEqual(new PdfSelection().Id, new PdfSelection().Id);
        }
    }
}
