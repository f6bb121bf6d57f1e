/*
 * Base for pages held in a tab's history. It exposes bindable title, uri and loading state, plus
 * MvxCommands for navigation, back, forward, login and logout. History and tab are not constructor
 * arguments but arrive later through the explicit IAttachToHistory and IAttachToTab Attach
 * methods. Navigate(string), Back, CanBack, Forward and CanForward dereference History, so
 * attaching must come first. Navigation has two routes: Navigate(uri, target) goes through the
 * INavigator, while Navigate(uri) pushes onto the attached History.
 */
using System;
using System.Threading.Tasks;
using Client.UI.Portable.Enums;
using Client.UI.Portable.Interfaces;
using Client.Core.Portable.Helpers;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.ViewModels;
using Client.Core.Portable.Interfaces;
using Portable.Localization;

namespace Client.UI.Portable.ViewModels
{
    /// <summary>
    /// Page is a part of tab's history. 
    /// </summary>
    public class PageViewModel : BaseViewModel, IPageViewModel, IAttachToHistory, IAttachToTab
    {
        #region Services

        private readonly IAppState _appState;
        private readonly INavigator _navigator;
        private ITab _tab;
        private readonly ILoginService _loginService;

        #endregion

        #region Fields

        private string _title;
        private string _originalAddress;
        private string _uri;
        private string _loadingMessage;
        private bool _isLoading;
        private bool _isNavigating;
        private bool _isHasFeed;

        #endregion

        public IHistory History { get; private set; }

        public PageViewModel(IAppState appState, INavigator navigator, ILoginService loginService)
        {
            _appState = appState;
            _navigator = navigator;
            _loginService = loginService;

            // The single-argument constructor overload binds to the Navigate(string) and
            // CanNavigate(string) overloads. A command parameter is therefore pushed to History
            // and validated as an absolute URI.
            NavigateCommand = new MvxCommand<string>(Navigate, CanNavigate);
            BackCommand = new MvxCommand(Back, CanBack);
            ForwardCommand = new MvxCommand(Forward, CanForward);
            LogoutRequestCommand = new MvxCommand(LogoutRequest, CanLogoutRequest);
            NavigateToLoginCommand = new MvxCommand(NavigateToLogin, CanNavigateToLogin);
            NavigateToCollectionCommand = new MvxCommand(NavigateToCollection, CanNavigateToCollection);
            NavigateToMarketCommand = new MvxCommand(NavigateToMarket, CanNavigateToMarket);
            NavigateToFeedCommand = new MvxCommand(NavigateToFeed, CanNavigateToFeed);
        }

        /// <summary>
        /// Used when the framework creates the page itself; all three services are resolved from
        /// the Mvx container.
        /// </summary>
        public PageViewModel() : this(
            Mvx.Resolve<IAppState>(),
            Mvx.Resolve<INavigator>(),
            Mvx.Resolve<ILoginService>())
        {
        }

        #region Attach dependencies

        void IAttachToHistory.Attach(IHistory history)
        {
            History = history;
        }

        void IAttachToTab.Attach(ITab tab)
        {
            // Until this runs, _tab is null. Title tolerates that, but Back needs a tab whenever
            // History cannot go back.
            _tab = tab;
        }

        #endregion

        #region Load/Stop

        public virtual async Task Load()
        {
            // Subclasses that override Load must set IsLoaded themselves.
            IsLoaded = true;
        }

        public virtual void Stop()
        {
        }

        #endregion

        #region Component properties

        public virtual string Title
        {
            get { return _title; }
            set
            {
                _title = value; 
                // A title set before the tab is attached is kept here but never copied to the tab
                // by this setter.
                if(_tab != null)
                {
                    _tab.Title = value;
                }
                RaisePropertyChanged(() => Title);
            }
        }

        public virtual string Uri
        {
            get { return _uri; }
            set
            {
                _uri = value;
                RaisePropertyChanged(() => Uri);
                // Re-raising lets bound controls re-query CanExecute after the address changes.
                NavigateCommand.RaiseCanExecuteChanged();
            }
        }

        public string LoadingMessage
        {
            get { return _loadingMessage; }
            set
            {
                _loadingMessage = value;
                RaisePropertyChanged(() => LoadingMessage);
            }
        }

        public virtual bool IsLoading
        {
            get { return _isLoading; }
            set
            {
                _isLoading = value;
                RaisePropertyChanged(() => IsLoading);
            }
        }

        /// <summary>
        /// Plain auto-property with no change notification, so bindings will not see updates.
        /// </summary>
        public bool IsLoaded { get; set; }

        public bool IsNavigating
        {
            get { return _isNavigating; }
            set
            {
                _isNavigating = value;
                RaisePropertyChanged(() => IsNavigating);
            }
        }

        #endregion

        #region Navigate

        public virtual bool CanNavigate(string uri, Target target)
        {
            return System.Uri.IsWellFormedUriString(uri, UriKind.Absolute);
        }

        public virtual bool CanNavigate(string uri)
        {
            return CanNavigate(uri, Target.Self);
        }

        public virtual bool CanNavigate()
        {
            return CanNavigate(Uri);
        }

        public virtual void Navigate(string uri, Target target)
        {
            _navigator.Navigate(uri, target);
        }

        public virtual void Navigate(string uri)
        {
            // Goes to the tab's History instead of the INavigator. No target is applied.
            History.Push(uri);
        }

        public virtual void Navigate()
        {
            Navigate(Uri);
        }

        public MvxCommand<string> NavigateCommand { get; set; }

        #endregion

        #region Navigate back

        public virtual bool CanBack()
        {
            return History.CanBack();
        }

        public void Back()
        {
            if (History.CanBack())
            {
                History.Back();
            }
            else
            {
                // With nothing left to go back to, Back closes the whole tab.
                _tab.Close();
            }
        }

        public MvxCommand BackCommand { get; set; }

        #endregion

        #region Navigate forward

        public virtual bool CanForward()
        {
            return History.CanForward();
        }

        public void Forward()
        {
            History.Forward();
        }

        public MvxCommand ForwardCommand { get; set; }

        #endregion

        #region Logout

        /// <summary>
        /// Performs log out request.
        /// </summary>
        protected virtual async Task Logout()
        {
            try
            {
                // While this is true, CanLogoutRequest returns false, which blocks a second logout
                // request.
                IsLoading = true;

                await _loginService.Logout();

                IsLoading = false;
                // The flag is cleared before navigating, so the login page is opened through the
                // navigator only after a successful logout.
                Navigate(UriHelper.LoginUri, Target.Self);
            }
            catch (Exception e)
            {
                // The flag is reset on failure as well; HandleError then discards cancellations
                // and shows any other error.
                IsLoading = false;
                HandleError(e, ErrorMessages.AtLoggingOut);
            }
        }

        public bool CanLogoutRequest()
        {
            // Logout is offered only to a logged-in user with no logout already in progress.
            return !IsLoading && _appState.IsUserLoggedIn;
        }

        /// <summary>
        /// Shows the logout confirmation and logout if confirmed.
        /// </summary>
        public virtual void LogoutRequest()
        {
            // Logout is passed as the dialog's callback, so nothing is sent to the login service
            // from here directly.
            UserInteractionService.ShowDialog(AppStrings.LogoutConfirmationTitle, AppStrings.LogoutConfirmationText,
                    Logout);
        }

        public MvxCommand LogoutRequestCommand { get; set; }

        #endregion

        #region Navigation

        public virtual bool CanNavigateToLogin()
        {
            // Login is offered only while no user is logged in.
            return !_appState.IsUserLoggedIn;
        }

        public virtual void NavigateToLogin()
        {
            Navigate(UriHelper.LoginUri, Target.Self);
        }

        public MvxCommand NavigateToLoginCommand { get; set; }

        private bool CanNavigateToCollection()
        {
            // Always enabled, as are the market and feed commands below.
            return true;
        }

        private void NavigateToCollection()
        {
            // Like the market and feed commands, this pushes onto History rather than going
            // through the navigator.
            Navigate(UriHelper.CollectionUri);
        }

        public MvxCommand NavigateToCollectionCommand { get; set; }

        private bool CanNavigateToMarket()
        {
            return true;
        }

        private void NavigateToMarket()
        {
            Navigate(UriHelper.MarketUri);
        }

        public MvxCommand NavigateToMarketCommand { get; set; }

        private bool CanNavigateToFeed()
        {
            return true;
        }

        private void NavigateToFeed()
        {
            Navigate(UriHelper.FeedUri);
        }

        public MvxCommand NavigateToFeedCommand { get; set; }

        #endregion

        public bool IsHasFeed
        {
            // Only stored and announced here; nothing in this class sets it.
            get { return _isHasFeed; }
            set
            {
                _isHasFeed = value;
                RaisePropertyChanged(() => IsHasFeed);
            }
        }
    }
}
