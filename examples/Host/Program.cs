/*
 * Registers the console host's services, initializes and starts the app through MvvmCross, and
 * waits for the main view model's page to load. It then prints the selected tab and the page.
 */
using System;
using System.Threading;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.ViewModels;
using Cirrious.MvvmCross.Views;
using Client.UI.Portable;
using Client.UI.Portable.Interfaces;
using Client.UI.Portable.ViewModels;

namespace Host
{
    /// <summary>
    /// Does the host's part, as a platform project would: its services, then the app and its start.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            // The registrations come before Initialize and Start so anything the app resolves
            // while starting can find them.
            Mvx.RegisterSingleton<IUserInteractionService>(new ConsoleUserInteractionService());
            Mvx.RegisterSingleton<IMvxViewsContainer>(new ViewsContainer());
            new App().Initialize();
            Mvx.Resolve<IMvxAppStart>().Start();

            var main = Mvx.Resolve<IMainViewModel>();
            // Polls up to 100 times at 100 ms, about ten seconds at most, then prints whatever
            // state the page has reached.
            for (var i = 0; i < 100 && !main.Page.IsLoaded; i++)
            {
                Thread.Sleep(100);
            }

            // Index is zero-based, so index 0 prints as "Tab 1 of N".
            Console.WriteLine("Tab {0} of {1}: {2}", main.Navigation.SelectedTab.Index + 1, main.Navigation.Tabs.Count, main.Navigation.SelectedTab.Title);
            Console.WriteLine("Page: {0} ({1})", main.Page.GetType().Name, main.Page.Title);
        }
    }
}
