/*
 * Holds two lists of collection groups: the source groups and the groups shown.
 */
namespace Client.UI.Portable.ViewModels
{
    using System.Collections.Generic;

    public interface ICollection
    {
        List<CollectionGroupViewModel> SourceGroups { get; set; }

        List<CollectionGroupViewModel> Groups { get; set; }
    }
}
