/*
 * Represents one bundle in a collection list for data binding, exposing its metadata and commands
 * to open, download, cancel, delete, bind and unbind it through the bundle manager and navigator.
 * Each command's CanExecute reads an IsCan* property derived from the lock, bound, downloaded and
 * in-progress flags, so setters that change those flags re-raise the derived properties and the
 * commands. Bind, unbind and delete each run inside a cache context created for that call and
 * disposed when it ends. Download passes this object and four callbacks to the bundle manager, and
 * those callbacks drive the progress state. Download binds first when needed and delete unbinds
 * first for bound or demo items, and each stops if that first step fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Client.BundleServices.Portable.Interfaces;
using Client.BundleServices.Portable.Interfaces.BundleDownload;
using Client.Core.Portable.Interfaces.Cache;
using Client.Security.Portable.Interfaces;
using Cirrious.MvvmCross.ViewModels;
using Client.UI.Portable.Enums;
using Client.UI.Portable.Interfaces;
using Client.BundleServices.Portable.Helpers;
using Portable.Localization;

namespace Client.UI.Portable.ViewModels
{
    public class CollectionItemViewModel : BaseViewModel, IBundleDownloadCanceledEventSource
    {
        #region Fileds

        private readonly IStandaloneBundleManager _bundleManager;
        private readonly INavigator               _navigator;
        private readonly ICacheContextFactory     _cacheContextFactory;

        #region Data

        private string      _id;
        private string      _title;
        private byte[]      _coverImage;
        private string[]    _authors;
        private bool        _isDemo;
        private bool        _isLocked;
        #endregion

        #region MenuObserver

        /// <summary>
        /// Progress reported by the bundle manager's progress callback; DownloadProgressPercent
        /// scales it by 100.
        /// </summary>
        private float       _downloadProgress;
        private bool        _isDeleteProcess;
        private bool        _isBindProcess;
        private bool        _isUnbindProcess;
        private bool        _isDownloadProcess;

        private bool        _isDownloaded;
        private bool        _isBound;
        /// <summary>
        /// True from the moment Download calls the bundle manager until the started callback, a
        /// completion, a cancel or an error clears it; it counts towards IsProcess, which covers
        /// short operations.
        /// </summary>
        private bool        _isPreparingDownloadProcess;
        #endregion

        #endregion

        #region Ctor

        /// <summary>
        /// Each command is built with a CanExecute predicate that reads the matching IsCan*
        /// property. The commands are created here because the IsDemo and IsLocked setters call
        /// into them, so they must exist before any property is assigned.
        /// </summary>
        public CollectionItemViewModel(INavigator navigator, IStandaloneBundleManager bundleManager, ICacheContextFactory cacheContextFactory)
        {
            _navigator = navigator;
            _bundleManager = bundleManager;
            _cacheContextFactory = cacheContextFactory;

            OpenCommand = new MvxCommand(Open, CanOpen);
            DownloadCommand = new MvxCommand(Download, CanDownload);
            DeleteCommand = new MvxCommand(Delete, CanDelete);
            CancelDownloadCommand = new MvxCommand(CancelDownload, CanCancelDownload);
            BindCommand = new MvxCommand(Bind, CanBind);
            UnbindCommand = new MvxCommand(Unbind, CanUnbind);
        }

        #endregion

        /// <summary>
        /// SubscriptionId and LeaseId, together with Id, identify the bundle in every bundle
        /// manager call.
        /// </summary>
        public string SubscriptionId { get; set; }

        public string LeaseId { get; set; }

        /// <summary>
        /// Passed to Download and overwritten by a successful bind with the serial number from the
        /// returned lease.
        /// </summary>
        public string DeviceSn { get; set; }

        #region Comands

        public MvxCommand OpenCommand { get; set; }
        /// <summary>
        /// Builds the bundle URI from Id and opens it in a new tab; any failure is reported through
        /// HandleError rather than thrown, since the method is async void.
        /// </summary>
        private async void Open()
        {
            try
            {
                var uri = BundleUriHelper.BundleUriForService(Id);
                await _navigator.Navigate(uri, Target.NewTab);
            }
            catch (Exception exception)
            {
                HandleError(exception, ErrorMessages.AtContentOpening);
            }
        }
        private bool CanOpen()
        {
            return IsCanOpen;
        }

        public MvxCommand DownloadCommand { get; set; }
        /// <summary>
        /// An unbound item is bound first; if BindInternal fails it has already reported the error,
        /// so the download is skipped. The preparing flag disables the other commands until the
        /// manager's started callback switches to the download state.
        /// </summary>
        private async void Download()
        {
            if (!IsBound)
            {
                var result = await BindInternal();
                if (!result)
                {
                    return;
                }
            }
            try
            {
                IsPreparingDownloadProcess = true;
                await _bundleManager.Download(
                    this,
                    SubscriptionId, 
                    LeaseId, 
                    Id, 
                    DeviceSn,
                    OnBundleDownloadingStarted,
                    OnBundleDownloadingCompleted,
                    OnBundleDownloadingProgress,
                    OnBundleDownloadingCanceled
                    );
            }
            catch (Exception exception)
            {
                // Resets both progress flags and marks the item as not downloaded, because no
                // completion or cancel callback can be relied on after the call itself failed.
                EndDownloadProgress(false);
                HandleError(exception, ErrorMessages.AtBundleDownloading);
            }
        }
        private bool CanDownload()
        {
            return IsCanDownload;
        }

        #region BundleDownlodingEvents

        /// <summary>
        /// A finished download leaves the item downloaded and re-enables the commands.
        /// </summary>
        private void OnBundleDownloadingCompleted(object sender, BundleDownloadingCompletedEventArgs eventArgs)
        {
            EndDownloadProgress(true);
        }

        private void OnBundleDownloadingCanceled(object sender, EventArgs e)
        {
            EndDownloadProgress(false);
        }

        /// <summary>
        /// Only stores the value; the enabled state of the commands does not change during
        /// progress.
        /// </summary>
        private void OnBundleDownloadingProgress(object sender, BundleDownloadingProgressEventArgs e)
        {
            DownloadProgress = e.Progress;
        }

        /// <summary>
        /// Moves from the preparing state to the active download state, which enables cancelling
        /// and disables the other commands.
        /// </summary>
        private void OnBundleDownloadingStarted(object sender, BundleDownloadingStartedEventArgs e)
        {
            StartDownloadProgress();
        }

        #endregion

        #region Cancel download

        public MvxCommand CancelDownloadCommand { get; set; }
        /// <summary>
        /// Resets the local progress state as not downloaded first, then raises
        /// BundleDownloadCanceled to whatever handlers are attached; with no subscribers only the
        /// local state changes.
        /// </summary>
        public void CancelDownload()
        {
            EndDownloadProgress(false);
            if (_onBundleDownloadCanceled != null)
            {
                _onBundleDownloadCanceled(this, new EventArgs());
            }
        }
        public bool CanCancelDownload()
        {
            return IsCanCancelDownload;
        }

        #endregion

        #region Delete

        public MvxCommand DeleteCommand { get; set; }
        /// <summary>
        /// Bound and demo items are unbound before the local copy is deleted, and a failed unbind
        /// stops the delete. IsDeleteProcess is cleared in finally, so the commands become
        /// available again whether the delete succeeds or fails.
        /// </summary>
        private async void Delete()
        {

            if (IsBound || IsDemo)
            {
                var result = await UnbindInternal();
                if (!result)
                {
                    return;
                }
            }
            try
            {
                IsDeleteProcess = true;
                using (var cacheContext = _cacheContextFactory.Create())
                {
                    await _bundleManager.Delete(cacheContext, SubscriptionId, LeaseId, Id);
                }
                // Reached only when the delete call returned without throwing.
                IsDownloaded = false;
            }
            catch (Exception exception)
            {
                HandleError(exception, ErrorMessages.AtBundleDeleting);
            }
            finally
            {
                IsDeleteProcess = false;
            }
        }
        private bool CanDelete()
        {
            return IsCanDelete;
        }

        #endregion

        #region Unbind
        public MvxCommand UnbindCommand { get; set; }
        private bool CanUnbind()
        {
            return IsCanUnbind;
        }
        /// <summary>
        /// Returns true only when the manager's Unbind completed; on an exception it reports the
        /// error and returns false, so callers such as Delete can stop. The busy flag is cleared in
        /// finally on both paths.
        /// </summary>
        private async Task<bool> UnbindInternal()
        {
            try
            {
                IsUnbindProcess = true;

                using (var cacheContext = _cacheContextFactory.Create())
                {
                    await _bundleManager.Unbind(cacheContext, SubscriptionId, this.LeaseId, this.Id);
                }
                IsBound = false;
                return true;
            }
            catch (Exception exception)
            {
                HandleError(exception, ErrorMessages.AtBundleUnbinding);
            }
            finally
            {
                IsUnbindProcess = false;
            }
            return false;

        }

        /// <summary>
        /// Command entry point; the success result is not needed here because errors are already
        /// reported inside.
        /// </summary>
        private async void Unbind()
        {
            await UnbindInternal();
        }

        #endregion

        #region Bind

        public MvxCommand BindCommand { get; set; }
        private bool CanBind()
        {
            return IsCanBind;
        }
        /// <summary>
        /// Returns true only when the manager's Bind completed and the lease's device serial number
        /// was stored; otherwise it reports the error and returns false. Download depends on this
        /// result to decide whether to go on.
        /// </summary>
        private async Task<bool> BindInternal()
        {
            try
            {
                IsBindProcess = true;
                using (var cacheContext = _cacheContextFactory.Create())
                {
                    var lease = await _bundleManager.Bind(cacheContext, SubscriptionId, LeaseId, Id);
                    DeviceSn = lease.DeviceSerialNumber; // Нужно для последующего обновления метаданных
                }
                IsBound = true;
                return true;
            }
            catch (Exception exception)
            {
                HandleError(exception, ErrorMessages.AtBundleBinding);
            }
            finally
            {
                IsBindProcess = false;
            }
            return false;
        }

        private async void Bind()
        {
            await BindInternal();
        }

        #endregion

        #endregion

        #region Observable Properties

        public string Id
        {
            get { return _id; }
            // Id feeds the URI built by Open and every bundle manager call.
            set { _id = value; RaisePropertyChanged(() => Id); }
        }

        public string Title
        {
            get { return _title; }
            set { _title = value; RaisePropertyChanged(() => Title); }
        }

        public byte[] CoverImage
        {
            get { return _coverImage; }
            set { _coverImage = value; RaisePropertyChanged(() => CoverImage); }
        }

        public string[] Authors
        {
            get { return _authors; }
            set
            {
                _authors = value;
                RaisePropertyChanged(() => Authors);
                RaisePropertyChanged(() => AuthorsJoined);
            }
        }

        /// <summary>
        /// Comma-joined authors without spaces, for example ["A","B"] gives "A,B"; an empty array
        /// gives an empty string and null gives null.
        /// </summary>
        public string AuthorsJoined
        {
            get
            {
                if (Authors != null)
                {
                    return String.Join(",", Authors);
                }
                return null;
            }
        }

        public bool IsDemo
        {
            get { return _isDemo; }
            // IsLocked depends on IsDemo, so its change is raised too, and the bind and unbind
            // commands are refreshed because both exclude demo items.
            set
            {
                _isDemo = value;
                RaisePropertyChanged(() => IsDemo);
                RaisePropertyChanged(() => IsLocked);
                BindCommand.RaiseCanExecuteChanged();
                UnbindCommand.RaiseCanExecuteChanged();
            }
        }

        public bool IsLocked
        {
            // A demo item never reports itself locked, whatever the stored flag holds.
            get { return _isLocked && !IsDemo; }
            set
            {
                _isLocked = value;
                RaisePropertyChanged(() => IsLocked);
                RaiseIsCanChanged();
            }
        }

        /// <summary>
        /// Central refresh for every derived availability flag and every command; any state that
        /// feeds IsCan or the IsCan* properties must end up here, or bound controls keep showing
        /// stale enabled states.
        /// </summary>
        public void RaiseIsCanChanged()
        {
            RaisePropertyChanged(() => IsCan);
            RaisePropertyChanged(() => IsCanDownload);
            RaisePropertyChanged(() => IsCanCancelDownload);
            RaisePropertyChanged(() => IsCanOpen);
            RaisePropertyChanged(() => IsCanBind);
            RaisePropertyChanged(() => IsCanUnbind);
            RaisePropertyChanged(() => IsCanDelete);
            RaisePropertyChanged(() => IsCanAction);
            this.RaiseCommandsCanExecuteChanged();
        }

        public bool IsCanDownload { get { return IsCan && !IsDownloaded; } }
        public bool IsCanDelete { get { return IsCan && IsDownloaded; } }
        /// <summary>
        /// Opening needs both a local copy and a binding.
        /// </summary>
        public bool IsCanOpen { get { return IsCan && IsDownloaded && IsBound; } }
        public bool IsCanBind { get { return IsCan && !IsBound && !IsDemo; } }
        public bool IsCanUnbind { get { return IsCan && IsBound && !IsDemo; } }

        public float DownloadProgress
        {
            get { return _downloadProgress; }
            set
            {
                _downloadProgress = value;
                RaisePropertyChanged(() => DownloadProgress);
                RaisePropertyChanged(() => DownloadProgressPercent);
            }
        }
        public int DownloadProgressPercent
        {
            // The cast truncates, so a progress of 0.375 gives 37.5 and then 37.
            get { return (int) (_downloadProgress*100); }
        }
        public bool IsDeleteProcess
        {
            get { return _isDeleteProcess; }
            set
            {
                _isDeleteProcess = value;
                RaisePropertyChanged(() => IsDeleteProcess);
                RaiseIsProcessChanged();
            }
        }

        private void RaiseCommandsCanExecuteChanged()
        {
            OpenCommand.RaiseCanExecuteChanged();
            BindCommand.RaiseCanExecuteChanged();
            UnbindCommand.RaiseCanExecuteChanged();
            CancelDownloadCommand.RaiseCanExecuteChanged();
            DownloadCommand.RaiseCanExecuteChanged();
            DeleteCommand.RaiseCanExecuteChanged();
        }

        public bool IsBindProcess
        {
            get { return _isBindProcess; }
            set
            {
                _isBindProcess = value;
                RaisePropertyChanged(() => IsBindProcess);
                RaiseIsProcessChanged();

            }
        }

        public bool IsUnbindProcess
        {
            get { return _isUnbindProcess; }
            set
            {
                _isUnbindProcess = value;
                RaisePropertyChanged(() => IsUnbindProcess);
                RaiseIsProcessChanged();
            }

        }

        public bool IsDownloadProcess
        {
            get { return _isDownloadProcess; }
            set
            {
                _isDownloadProcess = value;
                RaisePropertyChanged(() => IsDownloadProcess);

            }
        }

        /// <summary>
        /// A change in any short-operation flag changes IsProcess and with it every IsCan* value,
        /// so both are raised here.
        /// </summary>
        public void RaiseIsProcessChanged()
        {
            RaisePropertyChanged(() => IsProcess);
            RaiseIsCanChanged();
        }

        /// <summary>
        /// General availability: the item is not locked, no bind, unbind, delete or preparing step
        /// runs and no download is active.
        /// </summary>
        public bool IsCan
        {
            get { return !IsLocked && !IsProcess && !IsDownloadProcess; }
        }

        public bool IsProcess
        {
            get
            {
                return IsBindProcess
                       || IsDeleteProcess
                       || IsUnbindProcess
                       || IsPreparingDownloadProcess;
            }
        }
        /// <summary>
        /// True only when nothing is running and the item is either bound or downloaded, for
        /// example bound but not downloaded gives true.
        /// </summary>
        public bool IsCanAction
        {
            get
            {
                return !IsDownloadProcess
                       && !IsProcess
                       && (IsBound || IsDownloaded);
            }
        }

        /// <summary>
        /// Progress is reset to zero for the new download. The explicit refresh at the end is
        /// needed because the IsDownloadProcess setter does not raise the IsCan* properties itself.
        /// </summary>
        public void StartDownloadProgress()
        {
            IsPreparingDownloadProcess = false;
            IsDownloadProcess = true;
            DownloadProgress = 0;
            RaiseIsCanChanged();
        }

        /// <summary>
        /// Shared by completion (done true), cancel and failure (done false); the final refresh is
        /// needed because the IsDownloaded and IsDownloadProcess setters do not refresh the
        /// commands themselves.
        /// </summary>
        public void EndDownloadProgress(bool done)
        {
            IsPreparingDownloadProcess = false;
            IsDownloadProcess = false;
            IsDownloaded = done;
            RaiseIsCanChanged();
        }

        public bool IsCanCancelDownload
        {
            // Cancelling is the only command that needs an active download, and it is still
            // blocked while the item is locked or a short operation runs.
            get { return !IsLocked && !IsProcess && IsDownloadProcess; }
        }
        public bool IsDownloaded
        {
            get { return _isDownloaded; }
            set
            {
                _isDownloaded = value;
                RaisePropertyChanged(() => IsDownloaded);
                RaisePropertyChanged(() => IsCanAction);
            }
        }

        public bool IsBound
        {
            get { return _isBound; }
            set
            {
                _isBound = value;
                RaisePropertyChanged(() => IsBound);
                RaiseIsCanChanged();
            }
        }
        public bool IsPreparingDownloadProcess
        {
            get { return _isPreparingDownloadProcess; }
            set
            {
                _isPreparingDownloadProcess = value;
                RaisePropertyChanged(() => IsPreparingDownloadProcess);
                RaiseIsProcessChanged();
            }
        }


        #endregion

        #region Events

        private EventHandler _onBundleDownloadCanceled;
        /// <summary>
        /// Lock-free subscription: each accessor reads the current delegate, builds the combined or
        /// reduced one, and stores it with CompareExchange only if the field still holds what was
        /// read; otherwise it retries with the newer value, so concurrent subscriptions and
        /// removals are not lost.
        /// </summary>
        public event EventHandler BundleDownloadCanceled
        {
            add
            {
                EventHandler newEventHandler;
                EventHandler eventHandler = _onBundleDownloadCanceled;
                do
                {
                    newEventHandler = eventHandler;
                    EventHandler eh = (EventHandler)Delegate.Combine(newEventHandler, value);
                    eventHandler = System.Threading.Interlocked.CompareExchange(
                        ref _onBundleDownloadCanceled, eh, newEventHandler);

                }
                while (eventHandler != newEventHandler);
            }
            remove
            {
                EventHandler newEventHandler;
                EventHandler eventHandler = _onBundleDownloadCanceled;
                do
                {
                    newEventHandler = eventHandler;
                    EventHandler eh = (EventHandler)Delegate.Remove(newEventHandler, value);
                    eventHandler = System.Threading.Interlocked.CompareExchange(
                        ref _onBundleDownloadCanceled, eh, newEventHandler);
                }
                while (eventHandler != newEventHandler);
            }
        }

        #endregion
    }
}
