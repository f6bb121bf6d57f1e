/*
 * Maps a sequence of content item models to a list of collection item view models.
 */
namespace Client.UI.Portable.Interfaces.Converters
{
    using System.Collections.Generic;
    using global::Portable.Core.Models;
    using ViewModels;

    public interface ICollectionItemConverter
    {
        List<CollectionItemViewModel> ToViewModels(IEnumerable<ContentItem> model);
    }
}
