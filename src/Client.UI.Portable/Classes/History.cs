/*
 * Keeps one tab's pages in a list with a cursor, CurrentIndex, to give push, back and forward
 * navigation. Pages come from the resolved page factory, are defined from a uri or a content type,
 * and are attached to this history and the tab through their view models before use. Pushing drops
 * every page ahead of the cursor and, unless the current page is flagged to stay, replaces the
 * current entry instead of growing the list. Each move ends in Focus, which deactivates all pages,
 * hands the current view model to the main view model, sets the tab title and starts the page.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Client.Core.Portable.Helpers;
using Client.Core.Portable.Interfaces;
using Client.UI.Portable.Interfaces;
using Client.UI.Portable.ViewModels;
using Cirrious.CrossCore;
using Client.BundleServices.Portable.Helpers;

namespace Client.UI.Portable.Classes
{
    public class History : IHistory
    {
        readonly IPageFactory _pageFactory;
        readonly ITab _tab;
        readonly IList<IPage> _pages;
        readonly IMainViewModel _mainViewModel;

        public History(ITab tab)
        {
            CurrentIndex = -1;
            _tab = tab;
            _pages = new List<IPage>();
            _mainViewModel = Mvx.Resolve<IMainViewModel>();
            _pageFactory = Mvx.Resolve<IPageFactory>();
        }

        protected void RemoveForwardItems()
        {
            // The forward pages are copied with ToList first because RemovePage changes _pages,
            // and a lazy Skip over the same list would fail mid-loop.
            var items = _pages.Skip(CurrentIndex + 1).ToList();
            foreach (var item in items)
            {
                RemovePage(item);
            }
        }

        public void RemovePage(IPage page)
        {
            page.Dispose();
            _pages.Remove(page);
        }

        public void AttachPage(IPage page)
        {
            // A view model may implement either attach interface, both or neither; each one that
            // matches is given this history or the tab.
            var pageVm = page.ViewModel;
            var attachToHistory = pageVm as IAttachToHistory;
            if (attachToHistory != null)
            {
                attachToHistory.Attach(this);
            }

            var attachToTab = pageVm as IAttachToTab;
            if (attachToTab != null)
            {
                attachToTab.Attach(_tab);
            }
        }

        public IPage NewContentPage(string uri, string mimeType)
        {
            var page = _pageFactory.Create();
            page.DefineAsContent(uri, mimeType);
            AttachPage(page);

            return page;
        }

        public void Push(string uri)
        {
            var page = _pageFactory.Create();
            uri = MakeUriAbsoluteIfNeed(uri);
            page.DefineAsDefault(uri);
            AttachPage(page);
            Push(page);
        }

        public string MakeUriAbsoluteIfNeed(string uri)
        {
            string filename;
            bool isRooted;

            // Relative uris are resolved against the current page, so a page must already be
            // current; with CurrentIndex at -1 the list indexer throws.
            if (UriHelper.IsRelativeUri(uri, out isRooted, out filename))
            {
                var currentPageUri = CurrentPage.Uri;
                if(BundleUriHelper.IsBundleUri(currentPageUri))
                {
                    var request = BundleUriHelper.ToBundleRequest(currentPageUri);
                    // A rooted name is joined to the bundle base alone, while a plain name is
                    // joined to the directory of the current request path.
                    var directory = isRooted ? string.Empty : Path.GetDirectoryName(request.Path);
                    return Path.Combine(request.BaseUri, directory, filename);
                }

                return Path.Combine(uri, filename);
            }

            return uri;
        }

        public void Unfocus()
        {
            if (_pages == null) return;
            foreach (var item in _pages)
            {
                item.IsActive = false;
            }
        }

        public void Push(IPage page)
        {
            if (CanForward())
            {
                RemoveForwardItems();
            }

            // Index 0 is never replaced, because CanBack is false there. For example, with pages
            // [A, B] at index 1 and B removable, pushing C removes B without disposing it and
            // gives [A, C] at index 1.
            if (CanBack() && !CurrentPage.IsShouldNotBeRemoved)
            {
                _pages.RemoveAt(CurrentIndex);
                CurrentIndex -= 1;
            }

            _pages.Add(page);
            CurrentIndex += 1;
            Focus();
        }

        public bool CanBack()
        {
            return CurrentIndex > 0;
        }

        public async Task Back()
        {
            // Back removes the current page without checking CanBack, so callers must check it
            // first. The page is not disposed, and it cannot be reached again by Forward; [A, B]
            // at index 1 becomes [A] at index 0.
            _pages.Remove(CurrentPage);
            CurrentIndex -= 1;
            Focus();
        }

        public bool CanForward()
        {
            return CurrentIndex < _pages.Count - 1;
        }

        public async Task Forward()
        {
            // Forward moves without checking CanForward, so callers must check it before calling.
            CurrentIndex += 1;
            Focus();
        }

        /// <summary>
        /// A value of -1 means the history is empty, which is the state set by the constructor and
        /// by Clear.
        /// </summary>
        protected int CurrentIndex { get; set; }

        public void Focus()
        {
            Unfocus();
            CurrentPage.ViewModel.Uri = CurrentPage.Uri;
            _mainViewModel.Page = CurrentPage.ViewModel;
            _tab.Title = CurrentPage.ViewModel.Title;
            CurrentPage.Start();
        }

        public IPage CurrentPage
        {
            get { return _pages[CurrentIndex]; }
            set
            {
                // The replaced page is not disposed here.
                _pages[CurrentIndex] = value;
                Focus();
            }
        }

        public virtual async Task Clear()
        {
            Unfocus();
            foreach (var page in _pages)
            {
                page.Dispose();
            }
            _pages.Clear();
            CurrentIndex = -1;
        }
    }
}
