/*
 * Each test builds its own AppHarness, logs in as the default user and drives content items
 * through their commands, then waits on their flags, since the work finishes later. Results are
 * checked on the server through the app's providers, in the bundle files under DataFolder, and in
 * the pages the app shows. In these tests "Руководство" is lease l1 of subscription s1 with bundle
 * c1, a PDF, and "Путеводитель" is bundle c2, HTML pages.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Cirrious.CrossCore;
using Client.BundleServices.Portable.Interfaces;
using Client.Core.Portable.Interfaces;
using Client.Core.Portable.Interfaces.Cache;
using Client.DataProviders.Portable.Interfaces;
using Client.UI.Portable.ViewModels;
using Portable.Localization;
using Xunit;

namespace Client.UI.Portable.Tests
{
    public class BundleTests
    {
        /// <summary>
        /// Gives the seed text for a file as UTF-8 bytes, the same bytes the server sends, so pages
        /// can be compared with it.
        /// </summary>
        static byte[] ServerFile(string name)
        {
            var data = System.Text.Json.Nodes.JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json")));
            return Encoding.UTF8.GetBytes((string)data["Files"][name]);
        }

        [Fact]
        public void BindAndUnbindOnServer()
        {
            using (var h = new AppHarness())
            {
                h.StartApp();
                h.Login();
                var item = h.Item("Руководство");

                item.BindCommand.Execute();
                AppHarness.Wait(() => item.IsBound && !item.IsBindProcess);
                Assert.Equal(h.State.DeviceSerialNumber, item.DeviceSn);
                // Reads the lease back from the server through the app's provider, so this checks
                // what the server recorded and not only the item's flag.
                Assert.Equal(h.State.DeviceSerialNumber, Mvx.Resolve<ILeaseProvider>().Get("s1").Result.Single(l => l.Id == "l1").DeviceSerialNumber);

                item.UnbindCommand.Execute();
                AppHarness.Wait(() => !item.IsBound && !item.IsUnbindProcess);
                // Unbinding sends a null serial, so the server's lease has no device left.
                Assert.Null(Mvx.Resolve<ILeaseProvider>().Get("s1").Result.Single(l => l.Id == "l1").DeviceSerialNumber);
            }
        }

        [Fact]
        public void DownloadBindsAndSavesBundle()
        {
            using (var h = new AppHarness())
            {
                h.StartApp();
                h.Login();
                var canDelete = false;
                var deleteCommand = h.Item("Руководство").DeleteCommand;
                // Keeps the last CanExecute value seen on each change notice, so the later assert
                // shows the download raised the notice with delete enabled.
                deleteCommand.CanExecuteChanged += (sender, e) => canDelete = deleteCommand.CanExecute();

                var item = h.Download("Руководство");

                Assert.True(canDelete);
                Assert.True(item.IsBound);
                Assert.Equal(100, item.DownloadProgressPercent);
                Assert.True(File.Exists(Path.Combine(h.DataFolder, "Client.UI.Portable", "Cache", "Bundles", "c1.zip")));
                // This item's download cannot start at all.
                Assert.False(h.Item("Закрытая книга").DownloadCommand.CanExecute());
            }
        }

        [Fact]
        public void CancelDuringDownloadLeavesItemNotDownloaded()
        {
            using (var h = new AppHarness())
            {
                h.StartApp();
                h.Login();
                var item = h.Item("Путеводитель");
                // Cancels as soon as the download phase begins, after binding, so the item should
                // end up bound but not downloaded, with no file and no error shown.
                item.PropertyChanged += (sender, e) =>
                {
                    if (e.PropertyName == "IsDownloadProcess" && item.IsDownloadProcess)
                    {
                        item.CancelDownloadCommand.Execute();
                    }
                };

                item.DownloadCommand.Execute();

                AppHarness.Wait(() => item.IsBound && !item.IsDownloadProcess && !item.IsPreparingDownloadProcess);
                Assert.False(item.IsDownloaded);
                Assert.False(File.Exists(Path.Combine(h.DataFolder, "Client.UI.Portable", "Cache", "Bundles", "c2.zip")));
                Assert.Empty(h.Errors);

                var book = h.Download("Руководство");
                // Downloads an already saved book again and cancels it from the first callback;
                // afterwards the cache records no local path for s1, l1, c1.
                Mvx.Resolve<IStandaloneBundleManager>().Download(book, "s1", "l1", "c1", null,
                    (sender, e) => book.CancelDownload(), (sender, e) => { }, (sender, e) => { }, (sender, e) => { }).Wait();
                using (var cacheContext = Mvx.Resolve<ICacheContextFactory>().Create())
                {
                    Assert.Null(cacheContext.GetBundle("s1", "l1", "c1").LocalPath);
                }
            }
        }

        [Fact]
        public void DownloadRefusedByServerShowsError()
        {
            using (var h = new AppHarness())
            {
                h.StartApp();
                h.Login();
                var item = h.Item("Руководство");
                item.BindCommand.Execute();
                AppHarness.Wait(() => item.IsBound && !item.IsBindProcess);
                // Rebinds the lease to another serial behind the app's back, so the server's
                // bundle check refuses with that text, which must appear in the error for bundle
                // downloading.
                Mvx.Resolve<IBundleProvider>().Bind("s1", "l1", "another-device").Wait();

                item.DownloadCommand.Execute();

                Assert.Contains("Лицензия не привязана к этому устройству", h.WaitError(ErrorMessages.AtBundleDownloading));
                Assert.False(item.IsDownloaded);
            }
        }

        [Fact]
        public void DeleteUnbindsAndRemovesFile()
        {
            using (var h = new AppHarness())
            {
                h.StartApp();
                h.Login();
                var item = h.Download("Руководство");

                item.DeleteCommand.Execute();

                // Deleting removes the file and also ends the binding.
                AppHarness.Wait(() => !item.IsDownloaded && !item.IsDeleteProcess);
                Assert.False(item.IsBound);
                Assert.False(File.Exists(Path.Combine(h.DataFolder, "Client.UI.Portable", "Cache", "Bundles", "c1.zip")));
            }
        }

        [Fact]
        public void OpenShowsPdfAndHtmlBundlePages()
        {
            using (var h = new AppHarness())
            {
                h.StartApp();
                h.Login();

                h.Download("Руководство").OpenCommand.Execute();
                var pdf = h.WaitPage<PdfViewModel>();
                // The PDF opens in a second tab, next to the collection.
                Assert.Equal(2, h.Main.Navigation.Tabs.Count);
                Assert.Equal("Руководство", pdf.Title);
                Assert.Equal(ServerFile("book.pdf"), pdf.Data);

                // Goes back to the collection tab first, because Download reads Main.Page as the
                // collection.
                h.Main.Navigation.OpenTabCommand.Execute(h.Main.Navigation.Tabs[0]);
                h.Download("Путеводитель").OpenCommand.Execute();
                var html = h.WaitPage<HtmlViewModel>(p => p.Url != null);
                Assert.Equal("bundle://c2/index.html", html.Url);

                html.Navigate("page2.html");
                html = h.WaitPage<HtmlViewModel>(p => p.Url == "bundle://c2/page2.html");
                html.Navigate("bundle://c2/sub/a.html");
                html = h.WaitPage<HtmlViewModel>(p => p.Url == "bundle://c2/sub/a.html");
                html.Navigate("b.html");
                html = h.WaitPage<HtmlViewModel>(p => p.Url == "bundle://c2/sub/b.html");
                html.Navigate("/index.html");
                h.WaitPage<HtmlViewModel>(p => p.Url == "bundle://c2/index.html");
            }
        }

        [Fact]
        public void OtherContentByHttpAndFileAndUnknownType()
        {
            using (var h = new AppHarness())
            {
                h.StartApp();
                h.Login();
                var navigation = h.Main.Navigation;
                var site = Mvx.Resolve<IAppSettings>().SiteUrl;

                // Opens a PDF over HTTP from the site's files route, which needs no token.
                navigation.NewTabCommand.Execute(site + "files/book.pdf");
                Assert.Equal(ServerFile("book.pdf"), h.WaitPage<PdfViewModel>().Data);

                var file = Path.Combine(h.DataFolder, "local.pdf");
                File.WriteAllBytes(file, ServerFile("book.pdf"));
                // A file URI opens too, titled by its file name.
                navigation.NewTabCommand.Execute(new Uri(file).AbsoluteUri);
                var local = h.WaitPage<PdfViewModel>(p => p.Title == "local.pdf");
                Assert.Equal(ServerFile("book.pdf"), local.Data);

                navigation.NewTabCommand.Execute(site + "files/notes.txt");
                h.WaitError(ErrorMessages.AtContentOpening);
                // The failed open adds no tab: there are still three tabs, the collection and two
                // PDFs, and the local PDF stays in view.
                AppHarness.Wait(() => navigation.Tabs.Count == 3);
                Assert.Same(local, h.Main.Page);

                // Cleared so that WaitError finds the new error and not the previous one.
                h.Errors.Clear();
                navigation.NewTabCommand.Execute(site + "files/notes.zip");
                // This content type cannot be resolved, and the error says so.
                Assert.Contains(ErrorMessages.CouldNotResolve, h.WaitError(ErrorMessages.AtContentOpening));
            }
        }

        [Fact]
        public void MarketSignsInToSiteOnce()
        {
            using (var h = new AppHarness())
            {
                h.StartApp();
                var collection = h.Login();

                collection.NavigateToMarketCommand.Execute();

                var market = h.WaitPage<HtmlViewModel>(p => p.Url != null);
                // The market page is SiteUrl plus "market", and opening it leaves the app signed
                // in to the site.
                Assert.Equal(Mvx.Resolve<IAppSettings>().SiteUrl + "market", market.Url);
                Assert.True(Mvx.Resolve<ISiteAuthorizationProvider>().IsAuthorizedOnSite);
            }
        }
    }
}
