/*
 * Maps an app navigation URI to the view model type that should display it, using a fixed table of
 * known app URIs. Any URI that matches none of the table's entries is treated as content.
 */
using Client.Core.Portable.Helpers;
using Client.UI.Portable.Interfaces;
using Client.UI.Portable.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Client.UI.Portable.Classes
{
    public class AppViewModelTypeResolver : IAppViewModelTypeResolver
    {
        /// <summary>
        /// Keys are URI prefixes, not whole URIs, because Resolve matches with StartsWith.
        /// </summary>
        readonly IDictionary<string, Type> _appViewModelTypes;

        public AppViewModelTypeResolver()
        {
            _appViewModelTypes = new Dictionary<string, Type>
            {
                { UriHelper.SettingsUri,   typeof (SettingsViewModel) },
                { UriHelper.CollectionUri, typeof (CollectionViewModel) },
                { UriHelper.LoginUri,      typeof (LoginViewModel) },
                { "about:blank",           typeof (BlankViewModel) },
                { UriHelper.FeedUri,       typeof (FeedViewModel) }
            };
        }

        public Type Resolve(string uri)
        {
            var viewModel = _appViewModelTypes.FirstOrDefault(x => uri.StartsWith(x.Key));

            return viewModel.Value ?? typeof(ContentViewModel);
        }
    }
}
