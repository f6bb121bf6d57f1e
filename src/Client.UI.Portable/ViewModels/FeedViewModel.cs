/*
 * Drives a social feed screen. Load builds a posts cache for the current Uri and user, gets the
 * current user (falling back to the cached copy), resends undelivered cached posts, and loads
 * posts from the server or, if that fails, from the cache. It also loads groups and their users,
 * which feed both the sharing picker and the "shared to" captions. After a load, Start runs a
 * timer whose callback, Refresh, merges posts changed since the newest LastUpdateDate. Load and
 * Refresh take turns through one SemaphoreSlim, while AddPost sends a new post and keeps it
 * locally even when sending fails.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Client.Core.Portable;
using Client.Core.Portable.Helpers;
using Client.Core.Portable.Interfaces;
using Client.UI.Portable.Classes;
using Client.UI.Portable.Enums;
using Client.UI.Portable.Interfaces;
using Client.UI.Portable.Interfaces.Converters;
using Client.UI.Portable.Progress;
using Timer = Client.UI.Portable.Progress.Timer;
using Cirrious.MvvmCross.ViewModels;
using Client.Core.Portable.Models;
using Client.DataProviders.Portable.Interfaces;
using Portable.Core.Models.Social;
using Portable.Core.Utils;
using Portable.Localization;

namespace Client.UI.Portable.ViewModels
{
    /// <summary>
    /// Most state-changing setters raise property-changed and re-evaluate the command whose
    /// CanExecute depends on them, so bound controls stay in step.
    /// </summary>
    public class FeedViewModel : PageViewModel
    {
        private readonly ISocialProvider _restApiSocialProvider;
        private readonly IPostConverter _postConverter;
        private readonly IObjectToShareConverter _objectToShareConverter;
        private readonly IAppState _appState;
        /// <summary>
        /// Held with a count of one by Load and by each Refresh tick, so a timer refresh never runs
        /// while a load is rebuilding Posts and the caches, and the reverse.
        /// </summary>
        private readonly SemaphoreSlim _locker = new SemaphoreSlim(1);

        /// <summary>
        /// Filled by Load from every group's member list. GetPostSharedTo uses it to turn a share's
        /// UserId into a display name.
        /// </summary>
        private readonly List<User> _usersCache = new List<User>();
        /// <summary>
        /// Filled by Load from GetGroups. GetPostSharedTo uses it to turn a share's GroupId into a
        /// group name.
        /// </summary>
        private readonly List<Group> _groupsCache = new List<Group>();

        /// <summary>
        /// Created anew by each Load that gets past the IsLoaded check, so it stays null until
        /// then. AddPost checks for null before touching it.
        /// </summary>
        private IPostsCache _postsCache;

        /// <summary>
        /// Created by Start and disposed and nulled by Stop, so a Start after a Stop builds a fresh
        /// timer.
        /// </summary>
        private Timer _timer;

        /// <summary>
        /// Set from the server by Load, or from the cached copy when that call fails. Used as the
        /// author of new posts and passed to the post converter.
        /// </summary>
        private User _me;
        private PostViewModel _selectedPost;
        private EventHandler _selectedPostChanged;
        private string _newPostData;
        private PostBinding _newBinding;
        private string _newBindingTitle;
        private PostSharingViewModel _newPostSharing;
      
        private bool _isAddPostProcess;
        private EventHandler _newBindingCleared;
        private EventHandler<BindingEventArgs> _bindingNavigated;
        private bool _isRefreshSuccess;
        private bool _isRefreshProgress;
        private bool _isVisible;

        public FeedViewModel(ISocialProvider restApiSocialProvider,
            IPostConverter postConverter,
            IObjectToShareConverter objectToShareConverter,
            IAppState appState) : base()
        {
            _restApiSocialProvider = restApiSocialProvider;
            _postConverter = postConverter;
            _objectToShareConverter = objectToShareConverter;
            _appState = appState;

            Posts = new ObservableCollection<PostViewModel>();
            _newPostSharing = new PostSharingViewModel(this);
            _newPostData = string.Empty;

            // Each command is paired with its CanExecute predicate. The property setters below
            // call RaiseCanExecuteChanged so the predicates are evaluated again.
            AddPostCommand = new MvxCommand(AddPost, CanAddPost);
            SelectPostCommand = new MvxCommand<PostViewModel>(SelectPost, CanSelectPost);
            MoveBindingToLinkCommand = new MvxCommand(MoveBindingToLink, CanMoveBindingToLink);
            ClearBindingCommand = new MvxCommand(ClearBinding, CanClearBinding);
            ShowLastRefreshErrorCommand = new MvxCommand(ShowLastRefreshError, CanShowLastRefreshError);
        }

        /// <summary>
        /// Does nothing while IsLoaded is true. IsLoaded is set by Start at the end of a successful
        /// load and cleared by Stop or by a failure here.
        /// </summary>
        public async Task Load(string uri)
        {
            if (IsLoaded)
            {
                return;
            }

            await _locker.WaitAsync();

            try
            {
                IsLoading = true;

                Title = AppStrings.FeedTitle;

                // A null argument keeps the Uri that is already set, which is what the
                // parameterless Load relies on.
                if (uri != null)
                {
                    Uri = uri;
                }

                // The cache is keyed by the feed Uri and the current user name, so each feed and
                // user pair reads and writes its own stored posts.
                _postsCache = new PostsCache(Uri, _appState.CurrentUserName);

                //// Загружаем данные о пользователе.
                try
                {
                    // The fetched user is saved so the catch branch can recover it offline. If the
                    // save itself throws, that branch still runs and reads the older cached user.
                    _me = await _restApiSocialProvider.GetMe();

                    await _postsCache.SaveMe(_me);
                }
                catch (Exception)
                {
                    _me = _postsCache.GetMe();
                }

                //// Загружаем данные из кэша.
                IEnumerable<Post> postFromCache = await _postsCache.GetPosts();
                // Only posts created offline by AddPost and never confirmed (Delivered false) are
                // sent again.
                IEnumerable<Post> posts = postFromCache.Where(x => !x.Delivered);

                //// Отсылаем посты из очереди.
                try
                {
                    // One try wraps the whole loop, so the first failed send stops it and the
                    // remaining posts stay undelivered. The post returned by the server is not
                    // used here; only the cached post's Delivered flag is set.
                    foreach (Post post in posts)
                    {
                        await SendPostToServer(post, null);
                        post.Delivered = true;
                    }
                }
                catch (Exception)
                {
                    //// Нет связи с сервером.
                }

                InvokeOnMainThread(() => Posts.Clear());

                //// Загружаем данные с сервера.
                IEnumerable<Post> postFromServer = null;

                try
                {
                    // The global feed uses the unfiltered call. Any other Uri is filtered with
                    // UnixTimeHelper.Initial as its start, so it fetches that resource's posts
                    // from the beginning.
                    if (Uri == UriHelper.FeedUri)
                    {
                        postFromServer = await _restApiSocialProvider.GetPosts();
                    }
                    else
                    {
                        postFromServer = await _restApiSocialProvider.GetPostsFiltered(Uri, null, UnixTimeHelper.Initial);
                    }
                }
                catch (Exception)
                {
                    //// Нет связи с сервером.
                }

                // postFromServer stays null only when the server call threw, and in that case the
                // cached posts, undelivered ones included, are shown instead.
                postFromServer = postFromServer ?? postFromCache;

                // Newest first, so the first item in Posts is the latest post and is the one
                // selected at the end of the load.
                postFromServer = postFromServer.OrderByDescending(p => p.Date);

                //// Загружаем группы.
                NewPostSharing.AvailableItems.Clear();

                IEnumerable<Group> groups;

                try
                {
                    groups = await _restApiSocialProvider.GetGroups();
                }
                catch (Exception)
                {
                    //// Нет связи с сервером.
                    groups = null;
                }

                // With no connection the group list is empty. The sharing picker then has no
                // items, and IsCanShare becomes false.
                groups = groups ?? new List<Group>();

                // Both lookups are rebuilt from scratch on each load, so share captions reflect
                // only the groups and users fetched this time.
                _groupsCache.Clear();
                _usersCache.Clear();

                foreach (Group group in groups)
                {
                    //// Добавляем группу в шаринг.
                    _groupsCache.Add(group);
                    ObjectToShareViewModel groupVm = _objectToShareConverter.ToViewModel(NewPostSharing, group);

                    NewPostSharing.AvailableItems.Add(groupVm);

                    //// Добавляем юзеров из этой группы.
                    List<User> users;

                    try
                    {
                        // The current user is dropped from the member lists, so a post cannot be
                        // shared with its author. When _me is null, every member is kept.
                        users = (await _restApiSocialProvider.GetGroupUsers(group.Id)).Where(u => _me == null || u.Id != _me.Id).ToList();
                    }
                    catch (Exception)
                    {
                        //// Нет связи с сервером.
                        users = null;
                    }

                    // On a failed member call the group still gets an empty list, so later reads
                    // of group.Users do not find null.
                    group.Users = users ?? new List<User>();

                    foreach (User user in group.Users)
                    {
                        _usersCache.Add(user);
                        ObjectToShareViewModel userVm = _objectToShareConverter.ToViewModel(NewPostSharing, user);
                        NewPostSharing.AvailableItems.Add(userVm);
                    }
                }

                // IsCanShare is computed from AvailableItems, which was just refilled, so
                // listeners must be told here.
                RaisePropertyChanged(() => IsCanShare);

                //// Формируем коллекцию.
                foreach (Post post in postFromServer)
                {
                    // Converted after the group and user caches are filled, so GetPostSharedTo
                    // inside ToPostViewModel can resolve names.
                    PostViewModel postVm = ToPostViewModel(post);
                    InvokeOnMainThread(() => Posts.Add(postVm));
                }

                // The sorted list is written back. When the server answered, this is the server
                // list; otherwise it is the cached list that was read at the start of the load.
                await _postsCache.SavePosts(postFromServer);

                // Starts the refresh timer and marks the view model loaded, which makes later Load
                // calls return at once.
                Start();

                if (Posts.Any())
                {
                    SelectedPost = Posts.First();
                }
            }
            catch (Exception exception)
            {
                // Clearing IsLoaded lets a later Load try again after a failure.
                IsLoaded = false;
                HandleError(exception, ErrorMessages.AtFeedLoading);
            }
            finally
            {
                // Runs on success and on failure, so the semaphore is always released and a later
                // Refresh or Load is not blocked.
                IsLoading = false;

                _locker.Release();
            }
        }

        public override async Task Load()
        {
            await Load(null);
        }

        public override void Start()
        {
            if (_timer == null)
            {
                // The timer is built only once and reused across repeated Start calls. 5000 is
                // passed as its interval argument.
                _timer = new Timer(Refresh, 5000);
            }

            _timer.Start();

            IsLoaded = true;
        }

        public override void Stop()
        {
            IsLoaded = false;

            if (_timer != null)
            {
                _timer.Dispose();
                _timer = null;
            }
        }

        /// <summary>
        /// This is the timer callback and returns void, so its errors never reach the timer. They
        /// are caught and kept in LastRefreshError, and IsRefreshSuccess is cleared.
        /// </summary>
        private async void Refresh()
        {
            await _locker.WaitAsync();

            try
            {
                IsRefreshProgress = true;

                DateTime lastUpdate = UnixTimeHelper.Initial;

                if (Posts.Count > 0)
                {
                    // Takes the latest LastUpdateDate among the shown posts. For example, posts
                    // updated at 10:00 and 10:05 give 10:05, so only posts changed after that are
                    // requested.
                    lastUpdate = Posts.Select(p => p.LastUpdateDate).OrderBy(d => d).LastOrDefault();
                }

                IEnumerable<Post> posts = await _restApiSocialProvider.GetPostsFiltered(Uri, null, lastUpdate);

                foreach (Post post in posts)
                {
                    PostViewModel postVm = ToPostViewModel(post);

                    // Matching by Id separates posts that are already shown, which only get their
                    // comments updated, from new posts, which are added.
                    PostViewModel postToUpdate = Posts.FirstOrDefault(p => p.Id == post.Id);

                    if (postToUpdate != null)
                    {
                        // The existing view model is changed in place, so selection and other view
                        // state survive. Only comments and the update date are copied over.
                        postToUpdate.FillComments(post);
                        // Moving LastUpdateDate forward keeps the next tick from asking again for
                        // changes that were already merged.
                        postToUpdate.LastUpdateDate = postVm.LastUpdateDate;

                        InvokeOnMainThread(() =>
                            {
                                postToUpdate.RaisePropertyChanged(() => postToUpdate.PreviewComments);
                                postToUpdate.RaisePropertyChanged(() => postToUpdate.AllComments);
                            });
                    }
                    else
                    {
                        // Unknown posts go to the top, which matches the newest-first order built
                        // by Load.
                        InvokeOnMainThread(() => Posts.Insert(0, postVm));
                    }
                }

                // Setting this also re-evaluates ShowLastRefreshErrorCommand, which turns it off
                // again after a success.
                IsRefreshSuccess = true;
            }
            catch (Exception exception)
            {
                IsRefreshSuccess = false;
                LastRefreshError = exception;
            }
            finally
            {
                IsRefreshProgress = false;

                _locker.Release();
            }
        }

        private PostViewModel ToPostViewModel(Post post)
        {
            // Builds a post view model and sets the two fields that depend on the current Uri and
            // on the loaded groups and users.
            PostViewModel postVm = _postConverter.ToViewModel(this, post, _me);
            // True only when the feed has a Uri and the post belongs to that same resource.
            postVm.IsInTheSelfResource = Uri != null && postVm.Uri == Uri;
            postVm.SharedTo = GetPostSharedTo(post);
            return postVm;
        }

        /// <summary>
        /// Returns null when no share resolves to a known name, so the caption can be left out. For
        /// example, a group named X plus a user with names F and L gives AppStrings.Available
        /// followed by ": X, F L".
        /// </summary>
        private string GetPostSharedTo(Post post)
        {
            List<string> shares = new List<string>();

            if (post.Shares != null)
            {
                foreach (PostShare share in post.Shares)
                {
                    // When a share has both ids, the group wins. Ids missing from the caches are
                    // skipped without error.
                    if (share.GroupId != null)
                    {
                        Group group = _groupsCache.FirstOrDefault(g => g.Id == share.GroupId);

                        if (group != null)
                        {
                            shares.Add(group.Name);
                        }
                    }
                    else if (share.UserId != null)
                    {
                        User user = _usersCache.FirstOrDefault(u => u.Id == share.UserId);

                        if (user != null)
                        {
                            shares.Add(user.FirstName + " " + user.LastName);
                        }
                    }
                }
            }

            return shares.Count == 0 ? null : AppStrings.Available + @": " + string.Join(@", ", shares);
        }

        public bool IsGlobal
        {
            // Only the exact feed Uri from UriHelper counts as global. A null Uri is not global.
            get { return Uri == UriHelper.FeedUri; }
        }

        public override string Uri
        {
            get { return base.Uri; }
            set
            {
                // IsGlobal and IsCanMoveBindingToLink are computed from Uri, so their
                // notifications and the command's CanExecute are raised here.
                base.Uri = value;

                RaisePropertyChanged(() => IsGlobal);
                RaisePropertyChanged(() => IsCanMoveBindingToLink);

                MoveBindingToLinkCommand.RaiseCanExecuteChanged();
            }
        }

        public ObservableCollection<PostViewModel> Posts { get; set; }

        public PostViewModel SelectedPost
        {
            get { return _selectedPost; }
            // Keeps IsSelected true on the current selection alone: the previous post is cleared
            // before the new one is marked.
            set
            {
                if (_selectedPost != null)
                {
                    _selectedPost.IsSelected = false;
                }

                _selectedPost = value;

                if (_selectedPost != null)
                {
                    _selectedPost.IsSelected = true;
                }

                RaisePropertyChanged(() => SelectedPost);

                RaiseSelectedPostChanged();
            }
        }

        protected virtual void RaiseSelectedPostChanged()
        {
            // Copying the delegate to a local keeps a handler that is removed on another thread
            // from making the call fail after the null check.
            EventHandler handler = _selectedPostChanged;

            if (handler != null)
            {
                handler(this, new EventArgs());
            }
        }

        public event EventHandler SelectedPostChanged
        {
            // A lock-free subscribe: the handler is combined with a snapshot and written back only
            // if the field still holds that snapshot, with a retry otherwise. This way concurrent
            // add and remove calls do not lose each other's changes.
            add
            {
                EventHandler handler;
                EventHandler current = _selectedPostChanged;
                do
                {
                    handler = current;
                    EventHandler newHandler = (EventHandler)Delegate.Combine(handler, value);
                    current = Interlocked.CompareExchange(ref _selectedPostChanged, newHandler, handler);
                }
                while (current != handler);
            }

            // Same compare-and-swap loop as add, using Delegate.Remove.
            remove
            {
                EventHandler handler;
                EventHandler current = _selectedPostChanged;
                do
                {
                    handler = current;
                    EventHandler newHandler = (EventHandler)Delegate.Remove(handler, value);
                    current = Interlocked.CompareExchange(ref _selectedPostChanged, newHandler, handler);
                }
                while (current != handler);
            }
        }

        public string NewPostData
        {
            get { return _newPostData; }
            set
            {
                _newPostData = value;

                RaisePropertyChanged(() => NewPostData);

                // CanAddPost depends on the text not being empty, so the Add button is
                // re-evaluated after every edit.
                AddPostCommand.RaiseCanExecuteChanged();
            }
        }

        public PostBinding NewBinding
        {
            get { return _newBinding; }
            set
            {
                _newBinding = value;
                // The title falls back from the binding's own Title to the feed Uri and then to
                // "-". A null binding gives a null title.
                NewBindingTitle = _newBinding == null ? null : _newBinding.Title ?? Uri ?? @"-";

                RaisePropertyChanged(() => NewBinding);
                RaisePropertyChanged(() => IsCanMoveBindingToLink);

                MoveBindingToLinkCommand.RaiseCanExecuteChanged();

                // NewBindingCleared fires on every assignment of null, even when the binding was
                // already null. AddPost, ClearBinding and hiding the view all trigger it this way.
                if (_newBinding == null)
                {
                    OnNewBindingCleared();
                }
            }
        }

        public string NewBindingTitle
        {
            get { return _newBindingTitle; }
            set
            {
                _newBindingTitle = value;

                RaisePropertyChanged(() => NewBindingTitle);
            }
        }

        public bool IsCanShare
        {
            get { return NewPostSharing.AvailableItems.Count > 0; }
        }

        public PostSharingViewModel NewPostSharing
        {
            get { return _newPostSharing; }
            set
            {
                _newPostSharing = value;
                RaisePropertyChanged(() => NewPostSharing);
            }
        }

        public bool IsCanMoveBindingToLink
        {
            // Turning a binding into a link needs a pending binding and a resource feed; on the
            // global feed it is turned off.
            get { return !IsGlobal && NewBinding != null; }
        }

        /// <summary>
        /// The async void command handler. Errors are reported through HandleError, and the finally
        /// block resets the input whatever the outcome.
        /// </summary>
        private async void AddPost()
        {
            try
            {
                IsAddPostProcess = true;

                // Date and LastUpdate come from the local clock. Delivered starts as false, so the
                // post stays queued for the next Load unless a successful send replaces it.
                var post = new Post
                    {
                        Author = _me,
                        Comments = new List<Comment>(),
                        Data = NewPostData,
                        Date = UnixTime.GetTimestamp(DateTime.Now),
                        Delivered = false,
                        LastUpdate = UnixTime.GetTimestamp(DateTime.Now),
                        Shares = new List<PostShare>()
                    };


                //// Связка данных.
                string bindingType = "default";
                string bindingData = string.Empty;

                // A content binding is attached only inside a resource. Its type is "default"
                // unless the pending binding gives one, and its data is the Base64 form of the
                // binding.
                if (Uri != null)
                {
                    if (NewBinding != null)
                    {
                        bindingData = PostBinding.ToBase64(NewBinding);

                        if (NewBinding.Type != null)
                        {
                            bindingType = NewBinding.Type;
                        }
                    }

                    post.ContentBinding = new ContentBinding
                        {
                            Data = bindingData,
                            Type = bindingType,
                            Uri = Uri
                        };
                }


                try
                {
                    // Share targets are passed only when something is selected. If the send
                    // throws, post is still the local undelivered object, and it is shown and
                    // cached as it is.
                    post = await SendPostToServer(post, IsShared ? NewPostSharing.SelectedItems : null);
                }
                catch (Exception)
                {
                    //// В очередь. С дальнейшей попыткой отправки.
                }

                var postVm = ToPostViewModel(post);

                Posts.Insert(0, postVm);

                if (_postsCache != null)
                {
                    // The post is appended to the stored list, so an unsent post can be found and
                    // sent again by the next Load.
                    var posts = (await (_postsCache.GetPosts())).ToList();
                    posts.Add(post);

                    await _postsCache.SavePosts(posts);
                }

                SelectedPost = postVm;

                // Iterates over a copy, because removing from SelectedItems while enumerating it
                // directly would make the enumerator throw.
                foreach (ObjectToShareViewModel item in NewPostSharing.SelectedItems.ToList())
                {
                    NewPostSharing.SelectedItems.Remove(item);
                }
            }
            catch (Exception exception)
            {
                HandleError(exception, ErrorMessages.AtPostAdding);
            }
            finally
            {
                NewBinding = null;
                NewPostData = String.Empty;

                IsAddPostProcess = false;
            }
        }

        private bool CanAddPost()
        {
            // Blocks a second submit while one is still running, and blocks empty text.
            return !IsAddPostProcess && !string.IsNullOrEmpty(NewPostData);
        }

        public MvxCommand AddPostCommand { get; set; }

        private void SelectPost(PostViewModel post)
        {
            SelectedPost = post;
        }

        private bool CanSelectPost(PostViewModel post)
        {
            return true;
        }

        public MvxCommand<PostViewModel> SelectPostCommand { get; set; }

        private bool CanMoveBindingToLink()
        {
            return IsCanMoveBindingToLink;
        }

        /// <summary>
        /// Appends the current Uri, plus a page query when the binding has a PageNumber, to the
        /// post text. For example, with PageNumber 3, "/doc" becomes "/doc?page=3" and "/doc?x=1"
        /// becomes "/doc?x=1&amp;page=3".
        /// </summary>
        private void MoveBindingToLink()
        {
            var suffix = NewBinding.PageNumber;
            var newUri = Uri;

            if (suffix != null)
            {
                var page = @"page=" + suffix;

                if (newUri.Contains(@"?"))
                {
                    newUri += @"&";
                }
                else
                {
                    newUri += @"?";
                }

                newUri += page;
            }

            // Adds a space first unless the text already ends with one, so the link does not run
            // into the previous word.
            if (!NewPostData.EndsWith(" "))
            {
                NewPostData += " ";
            }

            NewPostData += newUri;
        }

        public MvxCommand MoveBindingToLinkCommand { get; set; }

        private bool CanClearBinding()
        {
            return true;
        }

        private void ClearBinding()
        {
            NewBinding = null;
        }

        public MvxCommand ClearBindingCommand { get; set; }

        private bool CanShowLastRefreshError()
        {
            // Turns on only after a failed refresh, when LastRefreshError holds the exception.
            return !IsRefreshSuccess;
        }

        private void ShowLastRefreshError()
        {
            ShowError(LastRefreshError, ErrorMessages.AtFeedRefreshing);
        }

        public MvxCommand ShowLastRefreshErrorCommand { get; set; }

        public Exception LastRefreshError { get; set; }

        public bool IsAddPostProcess
        {
            get { return _isAddPostProcess; }
            set
            {
                _isAddPostProcess = value;

                // CanAddPost reads this flag, so the command is re-evaluated on every change.
                AddPostCommand.RaiseCanExecuteChanged();
                RaisePropertyChanged(() => IsAddPostProcess);
            }
        }

        protected void OnNewBindingCleared()
        {
            EventHandler handler = _newBindingCleared;

            if (handler != null) 
                handler(this, new EventArgs());
        }

        public event EventHandler NewBindingCleared
        {
            add
            {
                EventHandler handler;
                EventHandler current = _newBindingCleared;
                do
                {
                    handler = current;
                    EventHandler newHandler = (EventHandler)Delegate.Combine(handler, value);
                    current = Interlocked.CompareExchange(ref _newBindingCleared, newHandler, handler);
                }
                while (current != handler);
            }

            remove
            {
                EventHandler handler;
                EventHandler current = _newBindingCleared;
                do
                {
                    handler = current;
                    EventHandler newHandler = (EventHandler)Delegate.Remove(handler, value);
                    current = Interlocked.CompareExchange(ref _newBindingCleared, newHandler, handler);
                }
                while (current != handler);
            }
        }

        public bool IsShared
        {
            // Computed from the selection, so it is never cached. Code that changes SelectedItems
            // has to call RaiseIsSharedChanged for bindings to update.
            get { return NewPostSharing.SelectedItems.Count > 0; }
        }

        public void RaiseIsSharedChanged()
        {
            RaisePropertyChanged(() => IsShared);
        }

        /// <summary>
        /// Public so other view models can report a binding being navigated. It raises
        /// BindingNavigated with the binding wrapped in the event args.
        /// </summary>
        public void RaiseBindingNavigated(PostBinding binding)
        {
            EventHandler<BindingEventArgs> handler = _bindingNavigated;

            if (handler != null) 
                handler(this, new BindingEventArgs(binding));
        }

        public event EventHandler<BindingEventArgs> BindingNavigated
        {
            add
            {
                EventHandler<BindingEventArgs> handler;
                EventHandler<BindingEventArgs> current = _bindingNavigated;
                do
                {
                    handler  = current;
                    EventHandler<BindingEventArgs> newHandler = (EventHandler<BindingEventArgs>)Delegate.Combine(handler, value);
                    current = Interlocked.CompareExchange(ref _bindingNavigated, newHandler, handler);
                }
                while (current != handler);
            }

            remove
            {
                EventHandler<BindingEventArgs> handler;
                EventHandler<BindingEventArgs> current = _bindingNavigated;
                do
                {
                    handler = current;
                    EventHandler<BindingEventArgs> newHandler = (EventHandler<BindingEventArgs>)Delegate.Remove(handler, value);
                    current = Interlocked.CompareExchange(ref _bindingNavigated, newHandler, handler);
                }
                while (current != handler);
            }
        }

        public bool IsRefreshSuccess
        {
            get { return _isRefreshSuccess; }
            set
            {
                _isRefreshSuccess = value;
                ShowLastRefreshErrorCommand.RaiseCanExecuteChanged();

                RaisePropertyChanged(() => IsRefreshSuccess);
            }
        }

        public bool IsRefreshProgress
        {
            get { return _isRefreshProgress; }
            set
            {
                _isRefreshProgress = value;

                RaisePropertyChanged(() => IsRefreshProgress);
            }
        }

        public bool IsVisible
        {
            get { return _isVisible; }
            set 
            { 
                _isVisible = value;

                // Hiding the view drops any pending binding, which also raises NewBindingCleared.
                if (!_isVisible)
                {
                    NewBinding = null;
                }

                RaisePropertyChanged(() => IsVisible);
            }
        }

        /// <summary>
        /// Any exception from the provider reaches the caller. Load and AddPost both take it to
        /// mean the server cannot be reached.
        /// </summary>
        private async Task<Post> SendPostToServer(Post post, IEnumerable<ObjectToShareViewModel> objectsToShare)
        {
            string bindingId = null;

            // This reads post.ContentBinding, which AddPost sets whenever Uri is not null. Missing
            // type and data fall back to "default" and an empty string.
            if (Uri != null)
            {
                var binding = await _restApiSocialProvider.CreateContentBinding(
                    Uri,
                    post.ContentBinding.Type ?? "default",
                    post.ContentBinding.Data ?? "");

                bindingId = binding.Id;
            }

            // The server's post replaces the argument, so the caller gets the server's Id. Author,
            // shares and comments are then set locally, and shares start from an empty list.
            post = await _restApiSocialProvider.CreatePost(post.Data, bindingId);

            post.Author = _me;
            post.Shares = new List<PostShare>();
            post.Comments = new List<Comment>();

            if (objectsToShare != null)
            {
                foreach (var item in objectsToShare)
                {
                    PostShare share = null;

                    // Only user and group targets are shared. Any other type leaves share null,
                    // and a null result is not added to Shares.
                    switch (item.Type)
                    {
                        case ObjectToShareType.User:
                            share = await _restApiSocialProvider.SharePostToUser(post.Id, item.Id);
                            break;
                        case ObjectToShareType.Group:
                            share = await _restApiSocialProvider.SharePostToGroup(post.Id, item.Id);
                            break;
                    }

                    if (share != null)
                    {
                        post.Shares.Add(share);
                    }
                }
            }

            return post;
        }
    }
}
