/*
 * Drives the login page. The user name, password and remember-me values are bound from the view.
 * LoginCommand is enabled only while both text fields are non-empty and no login is running. Every
 * setter that feeds CanLogin re-raises CanExecuteChanged, so the button state follows typing. A
 * successful login navigates to the collection page, and failures are reported through
 * HandleError.
 */
using System;
using Cirrious.MvvmCross.ViewModels;
using Client.Core.Portable.Helpers;
using Client.Core.Portable.Interfaces;
using Client.Core.Portable.Enums;
using Client.UI.Portable.Enums;
using Client.UI.Portable.Interfaces;
using Portable.Localization;
using Client.UI.Portable.Attributes;

namespace Client.UI.Portable.ViewModels
{
	[Browsable("login")]
	public class LoginViewModel : PageViewModel
	{
		private readonly ILoginService _loginService;
		private readonly IUserInteractionService _userInteractionService;
		private bool _success;
		private string _message;
		private string _userName;
		private string _password;
		private bool _rememberMe;
		private bool _isLoginProcess;

		public LoginViewModel(ILoginService loginService, IUserInteractionService userInteractionService)
		{
			_loginService = loginService;
			_userInteractionService = userInteractionService;

			// CanLogin is evaluated again whenever UserName, Password or IsLoginProcess changes.
			LoginCommand = new MvxCommand(Login, CanLogin);
		}

		public override async System.Threading.Tasks.Task Load()
		{
			// Once IsLoaded is true, further calls to Load do nothing.
			if (!IsLoaded)
			{
				try
				{
					IsLoading = true;

					Title = AppStrings.LoginTitle;

					IsLoaded = true;
				}
				catch (Exception exc)
				{
					HandleError(exc, ErrorMessages.AtLoginFormLoading);
					IsLoaded = false;
				}
				finally
				{
					IsLoading = false;
				}
			}
		}

		#region Binded Properties

		/// <summary>
		/// Has no backing field; the Message setter raises its change, so visibility follows the
		/// message text.
		/// </summary>
		public bool IsMessageVisible
		{
			get
			{
				return !string.IsNullOrEmpty(Message);
			}
		}

		public bool Success
		{
			get
			{
				return _success;
			}
			set
			{
				_success = value;
				RaisePropertyChanged(() => Success);
			}
		}

		public string Message
		{
			get
			{
				return _message;
			}
			set
			{
				_message = value;
				RaisePropertyChanged(() => Message);
				RaisePropertyChanged(() => IsMessageVisible);
			}
		}

		public string UserName
		{
			get
			{
				return _userName;
			}
			set
			{
				_userName = value;
				RaisePropertyChanged(() => UserName);
				LoginCommand.RaiseCanExecuteChanged();
			}
		}

		public string Password
		{
			get
			{
				return _password;
			}
			set
			{
				_password = value;
				RaisePropertyChanged(() => Password);
				LoginCommand.RaiseCanExecuteChanged();
			}
		}

		public bool RememberMe
		{
			get
			{
				return _rememberMe;
			}
			set
			{
				_rememberMe = value;
				RaisePropertyChanged(() => RememberMe);
			}
		}

		#endregion Binded Properties

		#region Commands

		private bool CanLogin()
		{
			// Example: UserName "a" with an empty Password gives false; both filled with no login
			// in progress gives true.
			return !IsLoginProcess && !string.IsNullOrEmpty(UserName) && !string.IsNullOrEmpty(Password);
		}

		public bool IsLoginProcess
		{
			get
			{
				return _isLoginProcess;
			}
			set
			{
				_isLoginProcess = value;
				RaisePropertyChanged(() => IsLoginProcess);
				LoginCommand.RaiseCanExecuteChanged();
			}
		}

		/// <summary>
		/// This method is async void because MvxCommand takes a plain Action. Nothing awaits it, so
		/// its exceptions are caught here.
		/// </summary>
		private async void Login()
		{			
			try
			{				
				// Raising the flag first disables the command, so a second login can't start while
				// the first is pending.
				IsLoginProcess = true;	
				await _loginService.Login(UserName, Password, RememberMe);				
				IsLoginProcess = false;
				Navigate(UriHelper.CollectionUri, Target.Self);				
			}
			catch (Exception exc)
			{
				HandleError(exc, ErrorMessages.AtAuthorization);
			}
			finally	
			{
				// Also clears the flag after a failure, so the command is enabled again.
				IsLoginProcess = false;
			}
		}

		public MvxCommand LoginCommand { get; set; }

		#endregion Commands
	}
}
