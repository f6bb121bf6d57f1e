using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.ViewModels;
using Cirrious.MvvmCross.Views;
using Client.Core.Portable.Classes;
using Client.Core.Portable.Interfaces;
using Client.UI.Portable;
using Client.UI.Portable.Interfaces;
using Client.UI.Portable.ViewModels;
using Microsoft.AspNetCore.Builder;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Client.UI.Portable.Tests
{
    /// <summary>
    /// Starts the stand-in server on settings.json's loopback address and the app as a host does,
    /// with its data in a new folder; records what the app shows the host.
    /// </summary>
    public sealed class AppHarness : IUserInteractionService, IMvxViewsContainer, IDisposable
    {
        /// <summary>
        /// Built once per harness and passed to every StubServer.Create, so its tokens, posts and
        /// lease bindings outlive a server restart.
        /// </summary>
        readonly Server.State _serverState = new Server.State(System.Text.Json.Nodes.JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json"))));
        WebApplication _server;

        public AppHarness()
        {
            DataFolder = Path.Combine(Path.GetTempPath(), "client-ui-tests", Guid.NewGuid().ToString("N"));
            // The variable is set for the whole process; the tests then look for the app's bundle
            // files under DataFolder.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", DataFolder);
            StartServer();
        }

        public string DataFolder { get; private set; }

        /// <summary>
        /// ShowErrorMessage adds to this list under a lock on the list itself; tests may Clear it
        /// so that WaitError waits for a new error.
        /// </summary>
        public List<string> Errors = new List<string>();

        /// <summary>
        /// Resolved from the Mvx container on each read, so it only works after StartApp.
        /// </summary>
        public IMainViewModel Main
        {
            get { return Mvx.Resolve<IMainViewModel>(); }
        }

        public IAppState State
        {
            get { return Mvx.Resolve<IAppState>(); }
        }

        public string ApiUrl
        {
            get { return new AppEnvironment(new FileManager()).GetSettings().ApiUrl; }
        }

        public void StartServer()
        {
            var api = new Uri(ApiUrl);
            _server = Server.StubServer.Create(api.GetLeftPart(UriPartial.Authority), _serverState);
            // Blocks until the server listens, so the app's first request finds it.
            _server.StartAsync().Wait();
        }

        public void StopServer()
        {
            _server.StopAsync().Wait();
            // Disposing after stopping frees the port, so StartServer can bind it again.
            _server.DisposeAsync().AsTask().Wait();
        }

        public void StartApp(Action<AppSettings> configure = null)
        {
            // The harness goes into the container first; Initialize then registers the app, and
            // configure edits the concrete settings after that but before Start runs.
            Mvx.RegisterSingleton<IUserInteractionService>(this);
            Mvx.RegisterSingleton<IMvxViewsContainer>(this);
            new App().Initialize();
            if (configure != null)
            {
                configure((AppSettings)Mvx.Resolve<IAppSettings>());
            }

            Mvx.Resolve<IMvxAppStart>().Start();
        }

        /// <summary>
        /// Waits for the page shown to be a loaded T; an HTML page is loaded by its view, once it has its Url.
        /// </summary>
        public T WaitPage<T>(Func<T, bool> condition = null) where T : PageViewModel
        {
            // Wait stops only on a non-null value, so this returns null until the page is ready.
            return Wait(() =>
            {
                var page = Main.Page as T;
                var loaded = page != null && (page.IsLoaded || page is HtmlViewModel);
                return loaded && (condition == null || condition(page)) ? page : null;
            });
        }

        public CollectionViewModel Login(string userName = "anna", string password = "anna-pass", bool rememberMe = false)
        {
            var login = WaitPage<LoginViewModel>();
            login.UserName = userName;
            login.Password = password;
            login.RememberMe = rememberMe;
            login.LoginCommand.Execute();
            // Waits until the collection has its groups, not merely until the page is shown.
            return WaitPage<CollectionViewModel>(c => c.CollectionGroups != null);
        }

        public CollectionItemViewModel Item(string title)
        {
            // Casts Main.Page to CollectionViewModel, and Single throws when no item, or more than
            // one, has the title.
            return ((CollectionViewModel)Main.Page).SourceCollectionGroups.SelectMany(g => g.ContentItems).Single(i => i.Title == title);
        }

        public CollectionItemViewModel Download(string title)
        {
            var item = Item(title);
            item.DownloadCommand.Execute();
            // Waits for the download to end as well as for the downloaded flag.
            Wait(() => item.IsDownloaded && !item.IsDownloadProcess);
            return item;
        }

        public string WaitError(string action)
        {
            // Copies the list before searching it, and returns the first error that contains the
            // action text, such as ErrorMessages.AtBundleDownloading.
            return Wait(() => Errors.ToList().FirstOrDefault(e => e.Contains(action)));
        }

        /// <summary>
        /// Polls every 50 ms until the probe gives something other than default(T), which is null
        /// for objects and false for bool. It fails the test after the deadline, but the probe
        /// always runs at least once.
        /// </summary>
        public static T Wait<T>(Func<T> probe, int seconds = 20)
        {
            var deadline = DateTime.UtcNow.AddSeconds(seconds);
            while (true)
            {
                var value = probe();
                if (!Equals(value, default(T)))
                {
                    return value;
                }

                Assert.True(DateTime.UtcNow < deadline, "Timed out waiting");
                Thread.Sleep(50);
            }
        }

        public void Dispose()
        {
            // Stops only the server; the data folder and the Mvx registrations stay.
            StopServer();
        }

        void IUserInteractionService.ShowMessage(string title, string text)
        {
        }

        void IUserInteractionService.ShowInfoMessage(string text)
        {
        }

        void IUserInteractionService.ShowErrorMessage(string text)
        {
            lock (Errors)
            {
                Errors.Add(text);
            }
        }

        void IUserInteractionService.ShowDialog(string title, string text, Func<Task> yesTask, Func<Task> noTask)
        {
            // Every dialog is answered yes at once, and the call blocks until that task ends;
            // noTask is never run.
            yesTask().Wait();
        }

        void IUserInteractionService.ShowDialog(string title, string text, Func<Task> yesTask)
        {
            yesTask().Wait();
        }

        Type IMvxViewsContainer.GetViewType(Type viewModelType)
        {
            // Maps every view model type to itself as its view type.
            return viewModelType;
        }
    }
}
