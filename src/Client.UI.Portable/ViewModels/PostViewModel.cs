/*
 * View model for one post in a feed. It holds the post's display fields, a private list of comment
 * view models and the commands the view binds to. Each read of the comment properties builds a
 * freshly sorted and possibly truncated copy from that one list, and RaiseCommentsChanged
 * re-announces all of them after any change. The async add and delete handlers turn busy flags on
 * and off, and those flags drive the commands' can-execute checks. The Feed back-reference must be
 * set before Navigate, Delete or Index run.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Client.Core.Portable.Helpers;
using Client.Core.Portable.Models;
using Client.DataProviders.Portable.Interfaces;
using Client.UI.Portable.Enums;
using Client.UI.Portable.Interfaces;
using Client.UI.Portable.Interfaces.Converters;
using Cirrious.MvvmCross.ViewModels;
using Portable.Core.Models.Social;
using Portable.Localization;

namespace Client.UI.Portable.ViewModels
{
    public class PostViewModel : BaseViewModel
    {
        /// <summary>
        /// Caps the collapsed Comments view and PreviewComments, and is the threshold for
        /// IsCanExpand and IsCanCollapse. With five comments, the collapsed view shows the three
        /// newest and IsCanExpand is true.
        /// </summary>
        public const int MaxCommentsCount = 3;

        private readonly INavigator _navigator;
        private readonly ICommentConverter _commentConverter;
        private readonly ISocialProvider _socialProvider;
        private string _id;
        private bool _isNew;
        private bool _isMy;
        private bool _isInTheSelfResource;
        private string _author;
        private DateTime _date;
        private DateTime _lastUpdateDate;
        private string _data;
        private PostBinding _binding;
        private string _bindingTitle;
        private string _sharedTo;
        private bool _isShared;
        /// <summary>
        /// The single source for Comments, PreviewComments and AllComments, which return new
        /// collections on every read. Changes must go through AddSourceComment or
        /// RemoveSourceComment, or bound views will not hear about them.
        /// </summary>
        private ObservableCollection<CommentViewModel> _sourceComments;
        private string _uri;
        private bool _isCommentsCollapsed;
        private bool _isSelected;
        private string _newCommentData;
        private bool _isAddCommentProcess;
        private bool _isDeleteProcess;

        /// <summary>
        /// Navigate, Delete and Index dereference this reference without a null check, so it must
        /// be assigned before any of them runs.
        /// </summary>
        internal FeedViewModel Feed { get; set; }

        public PostViewModel(INavigator navigator, ICommentConverter commentConverter, ISocialProvider socialProvider)
        {
            _navigator = navigator;
            _commentConverter = commentConverter;
            _socialProvider = socialProvider;

            // The post starts collapsed, so the view at first shows at most MaxCommentsCount
            // comments.
            IsCommentsCollapsed = true;

            _sourceComments = new ObservableCollection<CommentViewModel>();

            // Each can-execute function is re-queried only when a setter calls
            // RaiseCanExecuteChanged on its command.
            AddCommentCommand = new MvxCommand(AddComment, CanAddComment);
            ExpandCommentsCommand = new MvxCommand(ExpandComments);
            CollapseCommentsCommand = new MvxCommand(CollapseComments);
            NavigateCommand = new MvxCommand(Navigate, CanNavigate);
            DeleteCommand = new MvxCommand(Delete, CanDelete);
            StartNewCommentEditCommand = new MvxCommand(StartNewCommentEdit, CanStartNewCommentEdit);
        }

        public void FillComments(Post post)
        {
            if (post.Comments != null)
            {
                // The comments are ordered oldest first, and each is converted with this post as
                // its parent. A null Comments list leaves the current list in place. The field is
                // replaced with a new instance rather than filled, and no change notification is
                // raised here.
                _sourceComments = new ObservableCollection<CommentViewModel>(post.Comments.OrderBy(c => c.Date).Select(c => _commentConverter.ToViewModel(this,c)));
            }
        }

        public string Id
        {
            get { return _id; }
            set
            {
                _id = value;
                // IsNew follows whether an Id is assigned; setting Id to null clears it.
                IsNew = _id != null;
                RaisePropertyChanged(() => Id);
            }
        }

        public bool IsNew
        {
            get { return _isNew; }
            protected set
            {
                _isNew = value;
                RaisePropertyChanged(() => IsNew);
            }
        }

        public bool IsMy
        {
            get { return _isMy; }
            set
            {
                _isMy = value;
                // IsMy feeds CanDelete, so the delete command must be re-queried whenever it
                // changes.
                DeleteCommand.RaiseCanExecuteChanged();
                RaisePropertyChanged(() => IsMy);
            }
        }

        public bool IsInTheSelfResource
        {
            get { return _isInTheSelfResource; }
            set
            {
                _isInTheSelfResource = value;
                RaisePropertyChanged(() => IsInTheSelfResource);
            }
        }

        public string Author
        {
            get { return _author; }
            set
            {
                _author = value;
                RaisePropertyChanged(() => Author);
            }
        }

        public DateTime Date
        {
            get { return _date; }
            set
            {
                _date = value;
                RaisePropertyChanged(() => Date);
            }
        }

        public DateTime LastUpdateDate
        {
            get { return _lastUpdateDate; }
            set
            {
                _lastUpdateDate = value;
                RaisePropertyChanged(() => LastUpdateDate);
            }
        }

        public string Data
        {
            get { return _data; }
            set
            {
                _data = value;
                RaisePropertyChanged(() => Data);
            }
        }

        public PostBinding Binding
        {
            get { return _binding; }
            set
            {
                _binding = value;
                RaisePropertyChanged(() => Binding);
                NavigateCommand.RaiseCanExecuteChanged();
            }
        }

        public string BindingTitle
        {
            get { return _bindingTitle; }
            set
            {
                _bindingTitle = value;
                RaisePropertyChanged(() => BindingTitle);
            }
        }

        public string SharedTo
        {
            get { return _sharedTo; }
            set
            {
                _sharedTo = value;
                // IsShared is derived rather than stored separately by callers: null or "" gives
                // false.
                IsShared = !string.IsNullOrEmpty(value);
                RaisePropertyChanged(() => SharedTo);
            }
        }

        public bool IsShared
        {
            get { return _isShared; }
            set
            {
                _isShared = value;
                RaisePropertyChanged(() => IsShared);
            }
        }

        public ObservableCollection<CommentViewModel> Comments
        {
            get
            {
                // Newest first. When collapsed, only the first MaxCommentsCount are kept. For
                // comments dated d1<d2<d3<d4, the collapsed result is d4, d3, d2.
                var comments = _sourceComments.OrderByDescending(s => s.Date).AsEnumerable();
                if (IsCommentsCollapsed)
                {
                    var count = Math.Min(_sourceComments.Count, MaxCommentsCount);
                    comments = comments.Take(count);
                }
                return new ObservableCollection<CommentViewModel>(comments);
            }
        }


        public ObservableCollection<CommentViewModel> PreviewComments
        {
            get
            {
                // Sorting ascending and then reversing gives newest first. Unlike Comments, this
                // view is always cut to MaxCommentsCount whatever the collapse state.
                var comments = _sourceComments.OrderBy(s => s.Date).AsEnumerable();
                var count = Math.Min(_sourceComments.Count, MaxCommentsCount);
                comments = comments.Reverse().Take(count);
                return new ObservableCollection<CommentViewModel>(comments);
            }
        }

        public ObservableCollection<CommentViewModel> AllComments
        {
            get
            {
                // Oldest first and never truncated.
                var comments = _sourceComments.OrderBy(s => s.Date).AsEnumerable();
                return new ObservableCollection<CommentViewModel>(comments);
            }
        }

        public void AddSourceComment(CommentViewModel comment)
        {
            _sourceComments.Add(comment);
            RaiseCommentsChanged();
        }

        public bool IsCommentsListEmpty
        {
            get { return _sourceComments.Count == 0; }
        }

        public void RaiseCommentsChanged()
        {
            // Every comment-derived property is computed from _sourceComments and has no backing
            // field, so all of them are re-raised together. Marshalling to the main thread lets
            // callers such as the continuation of AddComment call this safely.
            base.InvokeOnMainThread(() =>
                {
                    RaisePropertyChanged(() => AllComments);
                    RaisePropertyChanged(() => PreviewComments);
                    RaisePropertyChanged(() => Comments);
                    RaisePropertyChanged(() => IsCanCollapse);
                    RaisePropertyChanged(() => IsCanExpand);
                    RaisePropertyChanged(() => IsCommentsListEmpty);
                }
            );
        }

        public void RemoveSourceComment(CommentViewModel comment)
        {
            _sourceComments.Remove(comment);
            RaiseCommentsChanged();
        }

        public string Uri
        {
            get { return _uri; }
            set
            {
                _uri = value;
                RaisePropertyChanged(() => Uri);
            }
        }

        public bool IsCommentsCollapsed
        {
            get { return _isCommentsCollapsed; }
            set
            {
                _isCommentsCollapsed = value;
                RaisePropertyChanged(() => IsCommentsCollapsed);
                // Comments, IsCanExpand and IsCanCollapse depend on the collapse state, so
                // toggling it re-announces them.
                RaiseCommentsChanged();
            }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                RaisePropertyChanged(() => IsSelected);
            }
        }

        public bool IsCanCollapse
        {
            // Both toggles stay false when there are MaxCommentsCount or fewer comments, because
            // the collapsed and expanded views are then identical.
            get { return !IsCommentsCollapsed && _sourceComments.Count > MaxCommentsCount; }
        }

        public bool IsCanExpand
        {
            get { return IsCommentsCollapsed && _sourceComments.Count > MaxCommentsCount; }
        }

        public string NewCommentData
        {
            get { return _newCommentData; }
            set
            {
                _newCommentData = value;
                // The text decides whether a comment can be sent, so the command and
                // IsCanAddComment are re-evaluated on every edit.
                AddCommentCommand.RaiseCanExecuteChanged();
                RaisePropertyChanged(() => IsCanAddComment);
                RaisePropertyChanged(() => NewCommentData);
            }
        }

        public bool IsAddCommentProcess
        {
            get { return _isAddCommentProcess; }
            set
            {
                _isAddCommentProcess = value;
                AddCommentCommand.RaiseCanExecuteChanged();
                RaisePropertyChanged(() => IsAddCommentProcess);
                RaisePropertyChanged(() => IsCanAddComment);
            }
        }

        private bool CanStartNewCommentEdit()
        {
            return true;
        }

        public void StartNewCommentEdit()
        {
            OnNewCommentEditStarted();
        }

        protected void OnNewCommentEditStarted()
        {
            // Passes this post in the event args. With no subscribers, nothing happens.
            if (NewCommentEditStarted != null)
                NewCommentEditStarted(this, new NewCommentEditStartedEventArgs(this));
        }

        public event EventHandler<NewCommentEditStartedEventArgs> NewCommentEditStarted;

        public MvxCommand StartNewCommentEditCommand { get; set; }

        public MvxCommand AddCommentCommand { get; set; }

        public bool IsCanAddComment
        {
            get { return CanAddComment(); }
        }

        public bool CanAddComment()
        {
            // Blank text, or a send already in flight, disables adding; the second check prevents
            // double submission.
            return !IsAddCommentProcess && !string.IsNullOrEmpty(NewCommentData);
        }

        /// <summary>
        /// An async void handler, so every exception must be caught here. The busy flag is set
        /// first to disable the command. The server call's result is converted and appended, and
        /// the finally block clears the flag on both success and failure. On failure, the typed
        /// text is kept.
        /// </summary>
        private async void AddComment()
        {
            try
            {
                IsAddCommentProcess = true;

                var comment = await _socialProvider.CreatePostComment(Id, NewCommentData);
                var commentViewModel = _commentConverter.ToViewModel(this, comment);

                AddSourceComment(commentViewModel);
                // Clearing the text disables AddCommentCommand until new text is entered.
                NewCommentData = string.Empty;
            }
            catch (Exception ex)
            {
                HandleError(ex, ErrorMessages.AtCommentAdding);
            }
            finally
            {
                IsAddCommentProcess = false;
            }
        }

        public MvxCommand NavigateCommand { get; set; }

        private bool CanNavigate()
        {
            // A null or malformed Uri fails IsWellFormedUriString, and the && short-circuits
            // before Contains can be reached. Links pointing back into the feed are excluded.
            return (System.Uri.IsWellFormedUriString(Uri, UriKind.RelativeOrAbsolute) &&
                    !Uri.Contains(UriHelper.FeedUri));
        }


        private void Navigate()
        {
            var pageUri = Uri;
            // In a global feed the post opens in a new tab with query parameters appended.
            // Otherwise navigation is handed to the owning feed through Binding, which may be
            // null.
            if (Feed.IsGlobal)
            {

                var uriEnd = String.Format("postref={0}", Id);
                if (Binding != null)
                {
                    uriEnd += String.Format("&page={0}", Binding.PageNumberAsInt);
                }

                if (pageUri.Contains("?"))
                {

                    if (_uri.EndsWith("?"))
                    {
                        pageUri += uriEnd;
                    }
                    else
                    {
                        pageUri += "&" + uriEnd;
                    }
                }
                else
                {
                    pageUri += "?" + uriEnd;
                }
                _navigator.Navigate(pageUri, Target.NewTab);
            }
            else
            {

                Feed.RaiseBindingNavigated(Binding);
            }    
        }

        public MvxCommand ExpandCommentsCommand { get; set; }

        private void ExpandComments()
        {
            IsCommentsCollapsed = false;
        }

        public MvxCommand CollapseCommentsCommand { get; set; }

        private void CollapseComments()
        {
            IsCommentsCollapsed = true;
        }

        private bool CanDelete()
        {
            // Only the user's own posts can be deleted, and not while a delete is already running.
            return !IsDeleteProcess && IsMy;
        }

        public bool IsDeleteProcess
        {
            get { return _isDeleteProcess; }
            set
            {
                _isDeleteProcess = value;
                DeleteCommand.RaiseCanExecuteChanged();
                RaisePropertyChanged(() => IsDeleteProcess);
            }
        }

        /// <summary>
        /// Same busy-flag pattern as AddComment. The post is removed from Feed.Posts only after the
        /// server call completes without throwing, so on failure it stays in the list.
        /// </summary>
        private async void Delete()
        {
            try
            {
                IsDeleteProcess = true;

                await _socialProvider.DeletePost(Id);

                Feed.Posts.Remove(this);

            }
            catch (Exception ex)
            {
                HandleError(ex, ErrorMessages.AtCommentDeleting);
            }
            finally
            {
                IsDeleteProcess = false;
            }
        }

        public MvxCommand DeleteCommand { get; set; }

        public int Index
        {
            // Recomputed on every read, so it shifts when earlier posts are removed from the feed.
            get { return Feed.Posts.IndexOf(this); }
        }
    }
}
