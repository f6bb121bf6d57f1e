/*
 * Opens a content page. The incoming Uri is first resolved by the URI handler, and the site is
 * authorized when the resolved address belongs to it. The MIME type is then inferred from the path
 * and a new content page becomes current in History. On any failure the error is reported and the
 * view goes back on the main thread.
 */
using System.Threading.Tasks;
using Client.Core.Portable.Helpers;
using Client.DataProviders.Portable.Interfaces;
using Client.Core.Portable.Interfaces;

namespace Client.UI.Portable.ViewModels
{
	public class ContentViewModel : PageViewModel
	{
		private readonly ISiteAuthorizationProvider _siteAuthorizationProvider;
		private readonly IUriHandler _uriHandler;

		public ContentViewModel(ISiteAuthorizationProvider siteAuthorizationProvider, IUriHandler uriHandler)
		{
			_siteAuthorizationProvider = siteAuthorizationProvider;
			_uriHandler = uriHandler;
		}

		public async Task AuthorizeOnSite(string uri)
		{
			// Authorization is skipped when the provider already reports being authorized on the
			// site.
			if (!_siteAuthorizationProvider.IsAuthorizedOnSite)
			{
				await _siteAuthorizationProvider.AuthorizeOnSite();
			}
		}

		public override async Task Load()
		{
			Title = "Открытие контента";

			try
			{
				IsLoading = true;

				// The resolved address replaces Uri, so the site check, the MIME type and the
				// history page all use it.
				Uri = await _uriHandler.Handle(Uri);

				if (UriHelper.IsSiteUri(Uri))
				{
					await AuthorizeOnSite(Uri);
				}

				string pageType = MimeTypeHelper.FromPath(Uri);

				History.CurrentPage = History.NewContentPage(Uri, pageType);

				IsLoaded = true;
			}
			catch (System.Exception exc)
			{
				IsLoaded = false;
				HandleError(exc, global::Portable.Localization.ErrorMessages.AtContentOpening);
				InvokeOnMainThread(Back);
			}
			finally
			{
				IsLoading = false;
			}
		}
	}
}
