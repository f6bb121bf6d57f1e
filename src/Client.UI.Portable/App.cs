/*
 * Sets up the MvvmCross dependency container at startup and then picks the first screen.
 * Initialize runs RegisterServices and then RegisterAppStart. RegisterServices calls the group
 * registrations in a fixed order. Most entries are lazy singletons, built the first time they are
 * resolved. A few lines resolve at once, so the order of the groups matters:
 * RegisterAppEnvironment must run before RegisterAppServices, which reads settings and state from
 * the resolved environment. Every method is protected virtual, so a platform subclass can replace
 * any group.
 */
namespace Client.UI.Portable
{
    using Cirrious.CrossCore;
    using Cirrious.MvvmCross.ViewModels;
    using Client.BundleServices.Portable.Classes;
    using Client.BundleServices.Portable.Classes.Attributes;
    using Client.BundleServices.Portable.Interfaces;
    using Client.Core.Portable.Classes;
    using Client.Core.Portable.Interfaces;
    using Client.Core.Portable.Interfaces.Cache;
    using Client.DataProviders.Portable.Classes;
    using Client.DataProviders.Portable.Classes.RestApi;
    using Client.DataProviders.Portable.Interfaces;
    using Client.Security.Portable.Classes;
    using Client.Security.Portable.Interfaces;
    using Client.Standalone.DataProviders.Portable.Classes;
    using Client.Standalone.DataProviders.Portable.Interfaces;
    using Client.UI.Portable.AppStart;
    using Client.UI.Portable.Classes;
    using Client.UI.Portable.Classes.Converters;
    using Client.UI.Portable.Interfaces;
    using Client.UI.Portable.Interfaces.Converters;
    using Client.UI.Portable.ViewModels;

    public class App : MvxApplication
    {
        public override void Initialize()
        {
            // Services must be registered first, because the app start object is built from the
            // container and its constructor dependencies are resolved then.
            this.RegisterServices();
            this.RegisterAppStart();
        }

        protected virtual void RegisterServices()
        {
            // Most groups only record lazy factories, but RegisterAppEnvironment,
            // RegisterAppServices, RegisterBundleServices and RegisterDataProviders also resolve
            // types at once. Anything those types need in their constructors must already be
            // registered when they run, so moving one of these calls earlier can make resolution
            // fail.
            this.RegisterCommonServices();
            this.RegisterAppEnvironment();
            this.RegisterAppServices();
            this.RegisterConverters();
            this.RegisterViewServices();
            this.RegisterNavigationServices();
            this.RegisterDataProviders();
            this.RegisterSecurityServices();
            this.RegisterBundleServices();
            this.RegisterContentProviders();
        }

        protected virtual void RegisterAppStart()
        {
            // IocConstruct builds a new AuthorizedAppStart right away and fills its constructor
            // parameters from the container; the instance itself is not registered.
            IMvxAppStart appStart = Mvx.IocConstruct<AuthorizedAppStart>();
            this.RegisterAppStart(appStart);
        }

        protected virtual void RegisterConverters()
        {
            // Converters are lazy singletons, so each one is built on first resolve and that same
            // instance is then shared by every consumer.
            Mvx.LazyConstructAndRegisterSingleton<ICollectionGroupConverter, CollectionGroupConverter>();
            Mvx.LazyConstructAndRegisterSingleton<ICollectionItemConverter, CollectionItemConverter>();
            Mvx.LazyConstructAndRegisterSingleton<ISubscriptionConverter, SubscriptionConverter>();
            Mvx.LazyConstructAndRegisterSingleton<IPostConverter, PostConverter>();
            Mvx.LazyConstructAndRegisterSingleton<ICommentConverter, CommentConverter>();
            Mvx.LazyConstructAndRegisterSingleton<IPdfBindingConverter, PdfBindingConverter>();
            Mvx.LazyConstructAndRegisterSingleton<IObjectToShareConverter, ObjectToShareConverter>();
            Mvx.LazyConstructAndRegisterSingleton<ICollectionGroupFromCacheConverter, CollectionGroupFromCacheConverter>();
        }

        protected virtual void RegisterAppEnvironment()
        {
            Mvx.LazyConstructAndRegisterSingleton<IAppEnvironment, AppEnvironment>();
            // This resolve forces the lazy AppEnvironment to be built now, and the same instance
            // is registered again under IStandaloneAppEnvironment. The cast throws
            // InvalidCastException if an override registers an IAppEnvironment that does not
            // implement IStandaloneAppEnvironment.
            Mvx.RegisterSingleton<IStandaloneAppEnvironment>((IStandaloneAppEnvironment)Mvx.Resolve<IAppEnvironment>());
        }

        protected virtual void RegisterAppServices()
        {
            var appEnvironment = Mvx.Resolve<IAppEnvironment>();

            // Settings and state are read once and registered as fixed instances, so all consumers
            // share these objects instead of asking the environment again.
            var appSettings = appEnvironment.GetSettings();
            var appState = appEnvironment.GetState();

            Mvx.RegisterSingleton<IAppSettings>(appSettings);
            Mvx.RegisterSingleton<IAppState>(appState);

            Mvx.LazyConstructAndRegisterSingleton<IAppProcess, AppProcess>();
            Mvx.LazyConstructAndRegisterSingleton<ICacheContextFactory, CacheContextFactory>();
            Mvx.LazyConstructAndRegisterSingleton<IImageFileCache, ImageFileCache>();
            Mvx.LazyConstructAndRegisterSingleton<IUserCredentialsManager, UserCredentialsManager>();
        }

        /// <summary>
        /// Registers a supplied environment together with the settings and state taken from it.
        /// These are the same registrations the default path makes, except that
        /// IStandaloneAppEnvironment is not registered here.
        /// </summary>
        protected virtual void PrepareEnvironment(IAppEnvironment appEnvironment)
        {
            var appSettings = appEnvironment.GetSettings();
            var appState = appEnvironment.GetState();

            Mvx.RegisterSingleton<IAppEnvironment>(appEnvironment);
            Mvx.RegisterSingleton<IAppSettings>(appSettings);
            Mvx.RegisterSingleton<IAppState>(appState);
        }

        protected virtual void RegisterCommonServices()
        {
            Mvx.LazyConstructAndRegisterSingleton<IHttpStatusCodeValidator, HttpStatusCodeValidator>();
            Mvx.LazyConstructAndRegisterSingleton<ITorrentParser, TorrentParser>();
            Mvx.LazyConstructAndRegisterSingleton<ICollection, Collection>();
            Mvx.LazyConstructAndRegisterSingleton<IFileManager, FileManager>();
        }

        protected virtual void RegisterSecurityServices()
        {
            Mvx.LazyConstructAndRegisterSingleton<IKeyProviderTypeResolver, KeyProviderTypeResolver>();
            // The implementations chosen here apply to every consumer of ICryptorFactory and
            // IKeyProviderFactory; an override of this method swaps them for the whole app.
            Mvx.LazyConstructAndRegisterSingleton<ICryptorFactory, IdenticalCryptorFactory>();
            Mvx.LazyConstructAndRegisterSingleton<IKeyProviderFactory, NullKeyProviderFactory>();
        }
                
        protected virtual void RegisterBundleServices()
        {
            Mvx.LazyConstructAndRegisterSingleton<IBundleRequestConverter, BundleRequestConverter>();
            Mvx.LazyConstructAndRegisterSingleton<IBundleRequestHandler, DefaultBundleRequestHandler>();
            Mvx.LazyConstructAndRegisterSingleton<IAttributeSerializerFactory, AttributeSerializerFactory>();
            Mvx.LazyConstructAndRegisterSingleton<IStandaloneBundleManager, StandaloneBundleManager>();
            // Resolving here builds StandaloneBundleManager at once, so its dependencies must
            // already be registered. IBundleManager then points to that same instance, which keeps
            // state shared across both interfaces.
            Mvx.RegisterSingleton<IBundleManager>(Mvx.Resolve<IStandaloneBundleManager>());
        }

        protected virtual void RegisterViewServices()
        {
            Mvx.LazyConstructAndRegisterSingleton<ICollectionFilter, CollectionByTitleFilter>();
        }

        protected virtual void RegisterNavigationServices()
        {
            Mvx.LazyConstructAndRegisterSingleton<IUriChecker, UriChecker>();
            Mvx.LazyConstructAndRegisterSingleton<IViewModelTypeResolver, ViewModelTypeResolver>();
            Mvx.LazyConstructAndRegisterSingleton<IAppViewModelTypeResolver, AppViewModelTypeResolver>();
            Mvx.LazyConstructAndRegisterSingleton<IContentViewModelTypeResolver, ContentViewModelTypeResolver>();
            Mvx.LazyConstructAndRegisterSingleton<IUriHandler, UriHandler>();
            Mvx.LazyConstructAndRegisterSingleton<INavigator, Navigator>();
            Mvx.LazyConstructAndRegisterSingleton<IPageFactory, PageFactory>();
        }

        protected virtual void RegisterContentProviders()
        {
            Mvx.LazyConstructAndRegisterSingleton<INullMimeTypeProvider, NullMimeTypeProvider>();
            Mvx.LazyConstructAndRegisterSingleton<INullContentReader, NullContentReader>();
            // BundleContentProvider is registered separately under two interfaces. Each lazy
            // registration creates its own instance, so the reader and the title provider do not
            // share state. FileContentProvider and HttpContentProvider below work the same way.
            Mvx.LazyConstructAndRegisterSingleton<IBundleContentReader, BundleContentProvider>();
            Mvx.LazyConstructAndRegisterSingleton<IBundleTitleProvider, BundleContentProvider>();
            Mvx.LazyConstructAndRegisterSingleton<IFileContentReader, FileContentProvider>();
            Mvx.LazyConstructAndRegisterSingleton<IFileMimeTypeProvider, FileMimeTypeProvider>();
            Mvx.LazyConstructAndRegisterSingleton<IFileTitleProvider, FileContentProvider>();
            Mvx.LazyConstructAndRegisterSingleton<IHttpContentReader, HttpContentProvider>();
            Mvx.LazyConstructAndRegisterSingleton<IHttpMimeTypeProvider, HttpContentProvider>();
            Mvx.LazyConstructAndRegisterSingleton<IUriTitleProvider, UriTitleProvider>();
            // The resolvers are lazy like the providers above, so they and their dependencies are
            // only built when a resolver is first requested.
            Mvx.LazyConstructAndRegisterSingleton<IMimeTypeProviderResolver, MimeTypeProviderResolver>();
            Mvx.LazyConstructAndRegisterSingleton<IContentReaderResolver, ContentReaderResolver>();
            Mvx.LazyConstructAndRegisterSingleton<ITitleProviderResolver, TitleProviderResolver>();
        }

        protected virtual void RegisterDataProviders()
        {
            Mvx.LazyConstructAndRegisterSingleton<IRestApi, RestApi>();
            // IV10RestApi is registered as the same RestApi instance that IRestApi uses, which
            // resolving here forces to be built. The cast throws if the IRestApi implementation
            // does not also implement IV10RestApi.
            Mvx.RegisterSingleton<IV10RestApi>((IV10RestApi)Mvx.Resolve<IRestApi>());
            Mvx.LazyConstructAndRegisterSingleton<IV10RestApiSoftwareKeyProvider, V10RestApiSoftwareKeyProvider>();
            Mvx.LazyConstructAndRegisterSingleton<ISocialProvider, RestApiSocialProvider>();
            Mvx.LazyConstructAndRegisterSingleton<IAuthorizationProvider, RestApiAuthProvider>();
            Mvx.LazyConstructAndRegisterSingleton<ISubscriptionProvider, RestApiSubscriptionProvider>();
            Mvx.LazyConstructAndRegisterSingleton<ILeaseProvider, RestApiLeaseProvider>();
            Mvx.LazyConstructAndRegisterSingleton<IProfileProvider, RestApiProfileProvider>();
            Mvx.LazyConstructAndRegisterSingleton<IContentItemProvider, RestApiContentItemProvider>();
            Mvx.LazyConstructAndRegisterSingleton<IBundleProvider, RestApiBundleProvider>();
            Mvx.LazyConstructAndRegisterSingleton<IBundleFileProvider, RestApiBundleFileProvider>();
            // Collections and login use standalone implementations, while the other providers here
            // are REST API based.
            Mvx.LazyConstructAndRegisterSingleton<ICollectionProvider, StandaloneCollectionProvider>();
            Mvx.LazyConstructAndRegisterSingleton<ILoginService, StandaloneLoginService>();
            Mvx.LazyConstructAndRegisterSingleton<ISiteAuthorizationProvider, SiteAuthorizationProvider>();
        }
    }
}
