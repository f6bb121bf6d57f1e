/*
 * Stands for one navigation entry that resolves a view model type from either a uri or a known
 * mime type. It looks up the matching view type in the MvvmCross views container and builds the
 * view model through the IoC container. One of the Define methods must run before Start. Start
 * marks the page active, calls the overridable Show, then loads the view model on a thread-pool
 * task.
 */
using System;
using System.Threading.Tasks;
using Cirrious.CrossCore;
using Client.Core.Portable.Exceptions.CouldNotResolve;
using Client.Core.Portable.Helpers;
using Client.UI.Portable.Interfaces;

namespace Client.UI.Portable.Classes
{
    public class Page : IPage
    {
        readonly IViewModelTypeResolver _viewModelTypeResolver;
        readonly IContentViewModelTypeResolver _contentViewModelTypeResolver;
        readonly Cirrious.MvvmCross.Views.IMvxViewsContainer _viewsContainer;

        public Page(IViewModelTypeResolver viewModelTypeResolver, IContentViewModelTypeResolver contentViewModelTypeResolver, Cirrious.MvvmCross.Views.IMvxViewsContainer viewsContainer)
        {
            _viewModelTypeResolver = viewModelTypeResolver;
            _contentViewModelTypeResolver = contentViewModelTypeResolver;
            _viewsContainer = viewsContainer;
        }

        public string Uri { get; private set; }

        public string MimeType { get; private set; }

        public bool IsShouldNotBeRemoved { get; set; }

        public bool IsActive { get; set; }

        public Type ViewModelType { get; private set; }

        public Type ViewType { get; private set; }

        public Client.UI.Portable.ViewModels.PageViewModel ViewModel { get; set; }

        public void DefineAsContent(string uri, string mimeType)
        {
            Uri = uri;
            MimeType = mimeType;
            // A null or unrecognized mime type throws before any view model or view type is
            // created.
            if (mimeType != null && MimeTypeHelper.IsKnown(mimeType))
            {
                ViewModelType = _contentViewModelTypeResolver.Resolve(mimeType);
            }
            else
            {
                throw new CouldNotResolveContentViewModelException();
            }

            DefineFromViewModelType(ViewModelType);
        }

        public void DefineAsDefault(string uri)
        {
            Uri = uri;
            ViewModelType = _viewModelTypeResolver.Resolve(uri);

            DefineFromViewModelType(ViewModelType);
        }

        public void DefineFromViewModelType(Type viewModelType)
        {
            // This reads the ViewModelType property rather than the parameter, so that property
            // must already be set.
            ViewType = _viewsContainer.GetViewType(ViewModelType);
            ViewModel = (ViewModels.PageViewModel)Mvx.IocConstruct(ViewModelType);
            ViewModel.Uri = Uri;
            // Only the exact HtmlViewModel type receives the mime type, and for pages made by
            // DefineAsDefault that value stays null.
            if (ViewModelType == typeof (ViewModels.HtmlViewModel))
                ((ViewModels.HtmlViewModel) ViewModel).MimeType = MimeType;
        }

        public void Start()
        {
            IsActive = true;
            Show();
            // The load task is not awaited, so Start returns before loading finishes.
            Task.Run(() => ViewModel.Load());
        }

        public virtual void Show()
        {
        }

        public virtual void Dispose()
        {
            // Only the view model reference is dropped, and the view model itself is not disposed
            // here.
            ViewModel = null;
        }
    }
}
