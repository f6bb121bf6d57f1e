/*
 * Loads collection groups from a provider once, keeps them as an unfiltered source list, and
 * derives the visible list by passing that source through a title filter whenever data arrives or
 * the search term changes. Both lists are stored in the injected collection object, not in this
 * class. Load succeeds at most once, while Refresh cancels running downloads, clears the bundle
 * manager, marks the cache stale and drops the source list so it is fetched again. The IsLoading
 * setter keeps the commands' enabled state in step with loading.
 */
namespace Client.UI.Portable.ViewModels
{
    using Core.Portable.Exceptions;
    using Core.Portable.Helpers;
    using Core.Portable.Interfaces;
    using Cirrious.MvvmCross.ViewModels;
    using Classes;
    using Enums;
    using Interfaces;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using global::Portable.Localization;
    using BundleServices.Portable.Interfaces;


    public class CollectionViewModel : PageViewModel
    {
        private readonly ICollectionFilter _collectionFilter;
        private readonly ICollectionProvider _collectionProvider;
        private readonly IAppState _appState;
        private readonly IBundleManager _bundleManager; 
        /// <summary>
        /// Holds both the source and the filtered group lists; the properties below read and write
        /// through it.
        /// </summary>
        private readonly ICollection _collection;

        public CollectionViewModel(
            IAppState appState,
            ICollectionFilter collectionFilter, ICollectionProvider collectionProvider, IBundleManager bundleManager, ICollection collection)
        {
            _appState = appState;
            _collectionProvider = collectionProvider;
            _bundleManager = bundleManager;
            _collectionFilter = collectionFilter;
            _collection = collection;

            // Refresh is enabled only while nothing is loading; SearchCommand has no predicate, so
            // it can always execute.
            RefreshCommand = new MvxCommand(Refresh, CanRefresh);
            SearchCommand = new MvxCommand(Filter);
        }


        public async Task FillData()
        {
            try
            {
                // The provider is called only when no source list exists, and Refresh sets it to
                // null first to force a new fetch. Otherwise this only filters again.
                if (SourceCollectionGroups == null)
                {
                    SourceCollectionGroups = await _collectionProvider.Get();
                }
                Filter();
            }
            catch (AccessDeniedException aex)
            {
                // The exception is handled here, so FillData returns normally and callers such as
                // Load still set IsLoaded to true.
                Navigate(UriHelper.LoginUri, Target.Self);
            }
        }

        public override async Task Load()
        {
            // Once a load succeeds, later calls do nothing, and a failure resets IsLoaded so the
            // next call tries again.
            if (!IsLoaded)
            {
                try
                {
                    IsLoading = true;
                    LoadingMessage = AppStrings.CollectionLoadingText;
                    Title = AppStrings.CollectionTitle;
                    await FillData();
                    IsLoaded = true;
                }
                catch (Exception ex)
                {
                    IsLoaded = false;
                    HandleError(ex, ErrorMessages.AtCollectionLoading);
                }
                finally
                {
                    IsLoading = false;
                }
            }
        }

        public override bool IsLoading
        {
            get { return base.IsLoading; }
            set
            {
                base.IsLoading = value;
                // IsCanRefresh is computed from IsLoading, so its change notification and the
                // commands' can-execute checks have to be raised from this setter.
                RaisePropertyChanged(() => IsCanRefresh);
                RefreshCommand.RaiseCanExecuteChanged();
                SearchCommand.RaiseCanExecuteChanged();
            }
        }

        public List<CollectionGroupViewModel> SourceCollectionGroups
        {
            get { return _collection.SourceGroups; }
            set
            {
                _collection.SourceGroups = value;
                RaisePropertyChanged(() => SourceCollectionGroups);
            }
        }

        public bool IsInitialized { get; set; }

        public List<CollectionGroupViewModel> CollectionGroups
        {
            get { return _collection.Groups; }
            set
            {
                _collection.Groups = value;
                RaisePropertyChanged(() => CollectionGroups);
            }
        }
 

        public string SearchTerm
        {
            get
            {
                // Without a title filter the term reads as empty, and setting it is ignored with
                // no notification.
                return ByTitleFilter != null ? ByTitleFilter.Term : String.Empty;
            }
            set
            {
                if (ByTitleFilter != null)
                {
                    ByTitleFilter.Term = value;
                    RaisePropertyChanged(() => SearchTerm);
                    Filter();
                }
            }
        }

        public CollectionByTitleFilter ByTitleFilter
        {
            // This is null when the injected filter is another type, which disables searching and
            // leaves CollectionGroups unset by Filter.
            get { return _collectionFilter as CollectionByTitleFilter; }
        }

        private void Filter()
        {
            if (ByTitleFilter != null)
            {
                // The assignment raises a property change for bound views, so it is run on the
                // main thread.
                InvokeOnMainThread(() =>
                {
                    CollectionGroups = ByTitleFilter.Filter(SourceCollectionGroups);
                });
            }
        }

        public bool CanRefresh()
        {
            return IsCanRefresh;
        }

        /// <summary>
        /// Because this is async void, callers cannot observe failures, so every exception is
        /// handled inside.
        /// </summary>
        public async void Refresh()
        {
            try
            {
                IsLoading = true;
                LoadingMessage = AppStrings.CollectionLoadingText;
                // Only items in the filtered CollectionGroups are reached, so downloads hidden by
                // the current search term are not cancelled.
                CancelDownloadContentItems();
                LoadingMessage = AppStrings.ClosingOpenedContent;
                _bundleManager.Clear();
                _appState.IsCollectionCached = false;
                LoadingMessage = AppStrings.CollectionRefreshingText;
                // Clearing the source list makes FillData call the provider instead of reusing
                // cached groups.
                SourceCollectionGroups = null;
                await FillData();
                IsLoaded = true;
            }
            catch (Exception ex)
            {
                IsLoaded = false;
                HandleError(ex, ErrorMessages.AtCollectionRefreshing);
            }
            finally
            {
                IsLoading = false;
            }
        }

        public MvxCommand RefreshCommand { get; set; }
        public MvxCommand SearchCommand { get; set; }
        public MvxCommand ExitCommand { get; set; }

        private void CancelDownloadContentItems()
        { 
            if (CollectionGroups != null)
            {
                // The query is lazy, so Any and the loop each evaluate IsDownloadProcess again.
                IEnumerable<CollectionItemViewModel> downloadingContentItems =
                    CollectionGroups.SelectMany(x => x.ContentItems).Where(x => x.IsDownloadProcess);
                if (downloadingContentItems.Any())
                {
                    foreach (CollectionItemViewModel contentItem in downloadingContentItems)
                    {
                        contentItem.CancelDownload();
                    }
                }
            }
        }

        protected async override Task Logout()
        {
            try
            {
                CancelDownloadContentItems();
                await base.Logout();
            }
            catch (Exception ex)
            {
                HandleError(ex, ErrorMessages.AtLoggingOut); 
            }

            
        }

        /// <summary>
        /// The setter ignores its value and only raises notifications again.
        /// </summary>
        public bool IsCanRefresh
        {
            get { return !IsLoading; }
            set
            {
                RaisePropertyChanged(() => IsCanRefresh); 
                RefreshCommand.RaiseCanExecuteChanged();
            }
        }
 
    }
}
