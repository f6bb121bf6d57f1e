/*
 * Builds a collection group view model from a cached subscription and its cached content items.
 * Each item view model comes from the MvvmCross container, and its downloaded flag is worked out
 * by checking the file system at the mapped bundle path.
 */
using System.Linq;
using Client.Core.Portable.Interfaces;
using Client.Core.Portable.Interfaces.Cache.Entities;
using Client.UI.Portable.Interfaces;
using Client.UI.Portable.ViewModels;
using Cirrious.CrossCore;
using Newtonsoft.Json;

namespace Client.UI.Portable.Classes
{
    public class CollectionGroupFromCacheConverter : ICollectionGroupFromCacheConverter
    {
        readonly IAppEnvironment _appEnvironment;
        readonly IFileManager _fileManager;

        public CollectionGroupFromCacheConverter(IAppEnvironment appEnvironment, IFileManager fileManager)
        {
            _appEnvironment = appEnvironment;
            _fileManager = fileManager;
        }

        public CollectionGroupViewModel ToViewModel(ICachedSubscription subscription, System.Collections.Generic.IEnumerable<ICachedContentItem> contentItems)
        {
            return new CollectionGroupViewModel()
            {
                Subscription = new SubscriptionViewModel()
                {
                    Id = subscription.Id,
                    Name = subscription.Name,
                },
                ContentItems = contentItems.Select(ci =>
                {
                    // IocConstruct builds a new instance with its constructor dependencies
                    // injected, so items never share state.
                    var item = Mvx.IocConstruct<CollectionItemViewModel>();
                    item.CoverImage = ci.CoverImage;
                    item.Id = ci.Id;
                    item.Title = ci.Title;
                    // Authors are stored as a JSON string array; a null or empty string gives null
                    // authors rather than an empty array.
                    item.Authors = (!string.IsNullOrEmpty(ci.AuthorsJson)) ? JsonConvert.DeserializeObject<string[]>(ci.AuthorsJson) : null;
                    item.IsDemo = ci.IsDemo;
                    item.SubscriptionId = subscription.Id;
                    // Assumes every cached item has a Lease and a Bundle; the code reads them
                    // without null checks.
                    item.LeaseId = ci.Lease.Id;
                    item.IsBound = ci.IsBoundToCurrentDevice;
                    item.DeviceSn = ci.Bundle.DeviceSn;
                    // An item counts as downloaded only when it has a local path and a file exists
                    // at that path after MapPath turns it into a full path; a null path
                    // short-circuits before any file check.
                    item.IsDownloaded = (ci.Bundle.LocalPath != null) && (_fileManager.Exists(_appEnvironment.MapPath(ci.Bundle.LocalPath)));
                    item.IsLocked = ci.IsLocked;
                    return item;
                }).ToList()
            };
        }
    }
}
