/*
 * Takes a list of collection groups and returns a filtered list; App registers a filter by title.
 */
namespace Client.UI.Portable.Interfaces
{
    using System.Collections.Generic;
    using Client.UI.Portable.ViewModels;

    public interface ICollectionFilter
    {
        List<CollectionGroupViewModel> Filter(List<CollectionGroupViewModel> sourceCollectionGroups);
    }
}
