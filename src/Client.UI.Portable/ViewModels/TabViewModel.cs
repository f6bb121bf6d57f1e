/*
 * Represents one tab. It owns a History built around itself, whose current page becomes Page, and
 * keeps a reference back to the navigation model that holds the tab list. Start pushes HomeAddress
 * as the first history entry, and Focus and Unfocus are passed to the history as the navigation
 * model switches the selection. Closing clears the history and asks the navigation model to remove
 * the tab.
 */
using System;
using System.Linq.Expressions;
using Cirrious.MvvmCross.ViewModels;
using Cirrious.CrossCore;
using Client.UI.Portable.Classes;
using Client.UI.Portable.Interfaces;
using Portable.Localization;

namespace Client.UI.Portable.ViewModels
{
    public class TabViewModel : BaseViewModel, ITab
    {
        readonly INavigationViewModel _navigation;
        readonly IHistory _history;
        string _homeAddress;

        public TabViewModel(INavigationViewModel navigation, string homeAddress = "about:blank")
        {
            _navigation = navigation;
            HomeAddress = homeAddress;
            _history = new History(this);
            CloseCommand = new MvxCommand(Close, CanClose);
        }

        public override void Start()
        {
			_history.Push(HomeAddress);
        }

        public virtual void Focus()
        {
            _history.Focus();
        }

        public virtual void Unfocus()
        {
            _history.Unfocus();
        }

        public string HomeAddress
        {
            get { return _homeAddress; }
            set
            {
                _homeAddress = value;
                RaisePropertyChanged(() => HomeAddress);
            }
        }

        string _id;

        public string Id
        {
            get { return _id; }
            set
            {
                _id = value;
                RaisePropertyChanged(() => Id);
            }
        }

        /// <summary>
        /// This is computed from the navigation model's Tabs on each read; IndexOf gives -1 once
        /// the tab has been removed.
        /// </summary>
        public int Index
        {
			get { return _navigation.Tabs.IndexOf(this); }
        }

        string _title;

        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                RaisePropertyChanged(() => Title);
            }
        }

		bool _isCloseProcess;

        /// <summary>
        /// Closing is refused while a close is already in progress.
        /// </summary>
        public bool CanClose()
        {
            return !IsCloseProcess;
        }

        public bool IsCloseProcess
        {
			get { return _isCloseProcess; }
			set
			{
				_isCloseProcess = value;
				RaisePropertyChanged(() => IsCloseProcess);
			}
        }

        public IPage Page
        {
            get { return _history.CurrentPage; }
        }

        public void Close()
        {
            try
            {
                // The flag is set before clearing so that CanClose reports false during the close.
                // The finally block resets it even if clearing or removal throws, and errors are
                // passed to HandleError rather than thrown on.
                IsCloseProcess = true;
                _history.Clear();
                _navigation.RemoveTab(this);
            }
            catch (Exception e)
            {
                HandleError(e, ErrorMessages.AtTabClosing);
            }
            finally
            {
                IsCloseProcess = false;
            }
        }

        public MvxCommand CloseCommand { get; set; }
    }
}
