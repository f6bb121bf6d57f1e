/*
 * Holds two settable lists of group view models; nothing here keeps them in sync.
 */
namespace Client.UI.Portable.ViewModels
{
    using System.Collections.Generic;

    public class Collection :  ICollection
    {
        public List<CollectionGroupViewModel> SourceGroups { get; set; }

        public List<CollectionGroupViewModel> Groups { get; set; }
 
    }
}
