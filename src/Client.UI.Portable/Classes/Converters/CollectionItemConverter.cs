/*
 * Turns content items into item view models, one for each item, in the same order.
 */
using System.Collections.Generic;
using System.Linq;
using Cirrious.CrossCore;
using Client.UI.Portable.Interfaces.Converters;
using Client.UI.Portable.ViewModels;
using Portable.Core.Models;

namespace Client.UI.Portable.Classes.Converters
{
    public class CollectionItemConverter : ICollectionItemConverter
    {
        public List<CollectionItemViewModel> ToViewModels(IEnumerable<ContentItem> model)
        {
            return model.Select(ci =>
            {
                // Built by the IoC container, so its constructor dependencies are injected;
                // SubscriptionId is left for CollectionGroupConverter to set.
                var item = Mvx.IocConstruct<CollectionItemViewModel>();
                item.Id = ci.Id;
                item.Title = ci.Title;
                item.Authors = ci.Authors;
                item.IsDemo = ci.IsDemo;
                return item;
            }).ToList();
        }
    }
}
