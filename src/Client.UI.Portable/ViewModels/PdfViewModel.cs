/*
 * Presents a PDF document together with a feed of posts that can be bound to selections in it.
 * Load fetches the title and PDF bytes for Uri once, then loads the feed if allowed. Handlers
 * subscribed to Feed in the constructor keep Selections in step with posts that carry bindings.
 * They also link ActiveSelection and the feed's SelectedPost in both directions. Stop detaches
 * those handlers, stops the feed, and resets the loaded state, so Load fetches the content again
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using Client.Core.Portable.Helpers;
using Client.Core.Portable.Interfaces;
using Client.Core.Portable.Models;
using Client.UI.Portable.Enums;
using Client.UI.Portable.Interfaces.Converters;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.ViewModels;
using Portable.Localization;

namespace Client.UI.Portable.ViewModels
{
    public class PdfViewModel : PageViewModel
    {
        #region Private fields

        /// <summary>
        /// Passed to the reader resolver in Load together with Uri to pick the content reader.
        /// </summary>
        public const string MimeType = "application/pdf";
        private readonly IContentReaderResolver _readerResolver;
        private readonly ITitleProviderResolver _titleProviderResolver;
        private readonly IPdfBindingConverter _pdfBindingConverter;
        private readonly IAppState _appState;
        private FeedViewModel _feed;
        private PageViewMode _pageViewMode;
        private byte[] _data;
        private bool _pageDivide;
        private bool _shift;
        private bool _isInPostEditMode;
        private PdfSelectionViewModel _newSelection;
        private PdfSelectionViewModel _activeSelection;              
        private ObservableCollection<PdfSelectionViewModel> _selections;
        private int[] _currentPageNumbers;
        private string _currentPage;
        private bool _isFeedAllowed;

        #endregion

        #region Events

        public event EventHandler NewSelectionCleared;
        public event EventHandler ActiveSelectionChanged;
        public event EventHandler<PageEventArgs> CurrentPageChanged;

        #endregion

        #region Private methods

        public PdfViewModel(
            IContentReaderResolver readerResolver,
            ITitleProviderResolver titleProviderResolver,
            IPdfBindingConverter pdfBindingConverter,
            IAppState appState)
        {
            // Feed is assigned first because the CurrentPageNumbers setter below writes to Feed,
            // and the subscriptions further down dereference it.
            Feed = Mvx.IocConstruct<FeedViewModel>();
            _readerResolver = readerResolver;
            _titleProviderResolver = titleProviderResolver;
            _pdfBindingConverter = pdfBindingConverter;
            _appState = appState;
            PageViewMode = PageViewMode.Double;
            PageDivide = false;
            IsFeedAllowed = true;
            // With no current user name, Load skips LoadFeed entirely.
            if (_appState.CurrentUserName == null)
                IsFeedAllowed = false;
            Selections = new ObservableCollection<PdfSelectionViewModel>();
            // Besides starting with an empty array, this setter also clears the feed's pending
            // binding and binding title.
            CurrentPageNumbers = new int[0];
            Feed.SelectedPostChanged += OnSelectedPostChanged;
            Feed.Posts.CollectionChanged += PostsOnCollectionChanged;
            Feed.NewBindingCleared += OnNewBindingCleared;
            Feed.BindingNavigated += OnPostBindingNavigated;
            // CanAcceptSelection returns true unconditionally, so the command is always enabled.
            AcceptSelectionCommand = new MvxCommand(AcceptSelection, CanAcceptSelection);
        }

        /// <summary>
        /// When the feed drops its pending binding, the PDF-side pending selection is dropped too
        /// and NewSelectionCleared listeners are told.
        /// </summary>
        private void OnNewBindingCleared(object sender, EventArgs e)
        {
            NewSelection = null;
            RaiseNewSelectionCleared();
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Converts each post's non-null binding and compares its selection id with the given
        /// selection's id, returning the first matching post or null.
        /// </summary>
        private PostViewModel GetRelatedPost(PdfSelectionViewModel selection)
        {
            return _feed.Posts.FirstOrDefault(
                p =>
                {
                    if (p.Binding != null)
                    {
                        var b = PdfPostBinding.FromBinding(p.Binding);
                        if (b.PdfSelection.Id == selection.Id)
                            return true;
                    }
                    return false;
                });
        }

        #endregion

        #region Public properties

        public FeedViewModel Feed
        {
            get { return _feed; }
            set
            {
                _feed = value;
                RaisePropertyChanged(() => Feed);
            }
        }

        public PageViewMode PageViewMode
        {
            get { return _pageViewMode; }
            set
            {
                _pageViewMode = value;
                RaisePropertyChanged(() => PageViewMode);
            }
        }
        
        public byte[] Data
        {
            get { return _data; }
            set
            {
                _data = value;
                RaisePropertyChanged(() => Data);
            }
        }

        public bool PageDivide
        {
            get { return _pageDivide; }
            set
            {
                _pageDivide = value;
                RaisePropertyChanged(() => PageDivide);
            }
        }

        public bool Shift
        {
            get { return _shift; }
            set
            {
                _shift = value;
                RaisePropertyChanged(() => Shift);
            }
        }

        public bool IsInPostEditMode
        {
            get { return _isInPostEditMode; }
            set
            {
                _isInPostEditMode = value;
                RaisePropertyChanged(() => IsInPostEditMode);  
            }
        }


        public PdfSelectionViewModel NewSelection
        {
            get { return _newSelection; }
            set
            {
                _newSelection = value;
                RaisePropertyChanged(() => NewSelection);
            }
        }

        /// <summary>
        /// The null check skips raising when nobody has subscribed.
        /// </summary>
        protected void RaiseNewSelectionCleared()
        {
            if (NewSelectionCleared != null)
            {
                NewSelectionCleared(this, new EventArgs());
            }
        }

        public PdfSelectionViewModel ActiveSelection
        {
            get { return _activeSelection; }
            set
            {
                _activeSelection = value;
                RaisePropertyChanged(() => ActiveSelection);
            }
        }

        protected void RaiseActiveSelectionChanged()
        {
            if (ActiveSelectionChanged != null)
            {
                ActiveSelectionChanged(this, new EventArgs());
            }
        }

        public ObservableCollection<PdfSelectionViewModel> Selections
        {
            get { return _selections; }
            set
            {
                _selections = value;
                RaisePropertyChanged(() => Selections);
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Errors are reported through HandleError rather than propagated, so a failed feed load
        /// leaves the PDF usable. If the parsed request names a post that exists in the loaded
        /// feed, that post is selected and the feed made visible.
        /// </summary>
        public async Task LoadFeed()
        {
            try
            {
                var request = UriHelper.ParsePdfRequest(Uri, withPage: true);
                await _feed.Load(request.Uri);

                if (request.PostRef != null)
                {
                    var post = _feed.Posts.FirstOrDefault(p => p.Id == request.PostRef);
                    if (post != null)
                    {
                        _feed.SelectedPost = post;                            
                        Feed.IsVisible = true;                        
                    }
                }
            }
            catch (Exception ex)
            {
                HandleError(ex, ErrorMessages.AtFeedLoading);
            }
        }

        /// <summary>
        /// The content fetch is guarded by IsLoaded, so repeated calls only reload the feed.
        /// IsLoading is reset in finally even when fetching fails. The feed load runs after the try
        /// block, so it happens even if the PDF content could not be read.
        /// </summary>
        public override async Task Load()
        {
		    try
		    {
                IsLoading = true;
			    if (!IsLoaded)
			    {
                    var titleProvider = _titleProviderResolver.Resolve(Uri);
                    Title = await titleProvider.GetTitle(Uri);
                    var reader = _readerResolver.Resolve(Uri, MimeType);
                    // The reader's task result is obtained through TaskHelper.WaitResult instead
                    // of await.
                    var stream = TaskHelper.WaitResult(reader.ReadContent(Uri));
                    // The stream is turned into a byte array, and assigning Data raises a change
                    // notification for bound views.
                    Data = StreamConverter.ToMemoryBytes(stream);
                    IsLoaded = true;
                }
            }
		    catch (Exception ex)
		    {
                HandleError(ex, ErrorMessages.AtPdfContentLoading);
            }
		    finally
		    {
                IsLoading = false;
			}
            if (IsFeedAllowed)
                await LoadFeed();
        }

        public bool CanAcceptSelection()
        {
            return true;
        }


        /// <summary>
        /// Converts NewSelection together with the document title into a binding model and stores
        /// it as the feed's pending binding.
        /// </summary>
        public void AcceptSelection()
        {
            _feed.NewBinding = _pdfBindingConverter.ToModel(NewSelection, Title);
            Feed.IsVisible = true;
        }

        public MvxCommand AcceptSelectionCommand { get; set; }

        /// <summary>
        /// Every assignment, even of the same pages, discards the feed's pending binding and its
        /// title, so an accepted selection does not survive a page change.
        /// </summary>
        public int[] CurrentPageNumbers
        {
            get { return _currentPageNumbers; }
            set
            {
                _currentPageNumbers = value;
                Feed.NewBinding = null;
                Feed.NewBindingTitle = null;
                RaisePropertyChanged(() => CurrentPageNumbers);
            }
        }

        /// <summary>
        /// Added posts whose binding converts are turned into selection view models and appended.
        /// Removed posts have their selection removed by id. A Reset notification, such as from
        /// Clear, carries null NewItems and OldItems, so Selections is left unchanged in that case.
        /// </summary>
        private void PostsOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            if (args.NewItems != null)
            {
                var items = args.NewItems.OfType<PostViewModel>();
                foreach (var item in items)
                {
                    var b = AsPdfPostBinding(item.Binding);
                    if (b != null)
                    {
                        var s = _pdfBindingConverter.ToViewModel(b);
                        AddSelection(s);
                    }                                                        
                }
            }
            if (args.OldItems != null)
            {
                var items = args.OldItems.OfType<PostViewModel>();
                foreach (var item in items)
                {
                    var b = AsPdfPostBinding(item.Binding);
                    if (b != null)
                        RemoveSelection(b.PdfSelection.Id);
                }
            }            
        }

        /// <summary>
        /// Returns the first selection with the id, or null when none matches.
        /// </summary>
        public PdfSelectionViewModel GetSelection(string id)
        {
            return Selections.FirstOrDefault(s => s.Id == id);
        }

        /// <summary>
        /// An id with no matching selection is ignored.
        /// </summary>
        private void RemoveSelection(string id)
        {
            var selection = GetSelection(id);
            if (selection != null)
                Selections.Remove(selection);
        }

        private void AddSelection(PdfSelectionViewModel selection)
        {
            Selections.Add(selection);
        }

        /// <summary>
        /// Does nothing when no post's binding refers to the active selection; otherwise makes the
        /// feed visible and selects that post.
        /// </summary>
        public void SelectPostFromActiveSelection()
        {
            var post = GetRelatedPost(ActiveSelection);
            if (post != null)
            {
                Feed.IsVisible = true;
                Feed.SelectedPost = post;
            }
        }

        public void ActivateSelection(string id)
        {
            ActivateSelection(id, true, SelectPostFromActiveSelection);
        }

        /// <summary>
        /// With checkEquality true, asking for the selection that is already active does nothing.
        /// With false, the assignment and callback always happen. An unknown id sets
        /// ActiveSelection to null. The callback is posted through InvokeOnMainThread rather than
        /// run inline.
        /// </summary>
        public void ActivateSelection(string id, bool checkEquality, Action afterAction)
        {
            var selection = GetSelection(id);
            if (!checkEquality || ActiveSelection != selection)
            {
                ActiveSelection = selection;
                InvokeOnMainThread(afterAction);
            }
        }

        /// <summary>
        /// Returns null for a null binding; otherwise delegates to PdfPostBinding.FromBinding.
        /// </summary>
        public PdfPostBinding AsPdfPostBinding(PostBinding binding)
        {
            if (binding != null)
                return PdfPostBinding.FromBinding(binding);
            return null;
        }

        /// <summary>
        /// ActiveSelection is cleared and announced first, so the later equality check only
        /// suppresses the second event when no selection matches. For example, if the post's
        /// binding id "x" is not in Selections, GetSelection returns null, which equals the
        /// already-null ActiveSelection, so no second ActiveSelectionChanged is raised.
        /// </summary>
        private void OnSelectedPostChanged(object sender, EventArgs eventArgs)
        {            
            ActiveSelection = null;
            RaiseActiveSelectionChanged();
            var b = AsPdfPostBinding(_feed.SelectedPost.Binding);
            if (b != null)
                ActivateSelection(b.PdfSelection.Id, true, RaiseActiveSelectionChanged);
        }

        /// <summary>
        /// Navigation from the feed forces reactivation (checkEquality false), so the page jump
        /// happens even if that selection is already active. The page change is raised before the
        /// selection change.
        /// </summary>
        private void OnPostBindingNavigated(object sender, BindingEventArgs e)
        {
            var pdfBinding = AsPdfPostBinding(e.Binding);
            if (pdfBinding != null)
            {                
                var id = pdfBinding.PdfSelection.Id;                
                ActivateSelection(id, false, () =>
                {                                        
                    RaiseCurrentPageChanged(pdfBinding.PageNumberAsInt);
                    RaiseActiveSelectionChanged();
                });
            }              
        }

        public string CurrentPage
        {
            get { return _currentPage; }
            set
            {
                _currentPage = value;
                RaisePropertyChanged(() => CurrentPage);
            }
        }

        /// <summary>
        /// Wraps the page number in PageEventArgs for listeners.
        /// </summary>
        protected void RaiseCurrentPageChanged(int pageNumber)
        {
            if (CurrentPageChanged != null)
            {
                CurrentPageChanged(this, new PageEventArgs {PageNumber = pageNumber});
            }
        }

        public bool IsFeedAllowed
        {
            get { return _isFeedAllowed; }
            set
            {
                _isFeedAllowed = value;
                RaisePropertyChanged(() => IsFeedAllowed);
            }
        }

        /// <summary>
        /// Unsubscribes the four handlers attached in the constructor before stopping the feed.
        /// Clearing Data and IsLoaded makes the next Load read the PDF content again.
        /// </summary>
        public override void Stop()
        {
            Feed.SelectedPostChanged -= OnSelectedPostChanged;
            Feed.Posts.CollectionChanged -= PostsOnCollectionChanged;
            Feed.NewBindingCleared -= OnNewBindingCleared;
            Feed.BindingNavigated -= OnPostBindingNavigated;
            Feed.Stop();
            Data = null;
            IsLoaded = false;
        }


        #endregion
    }
}
