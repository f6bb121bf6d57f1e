/*
 * Case-insensitive title filter over collection groups that builds new groups holding only the
 * matching items.
 */
using System.Collections.Generic;
using System.Linq;
using Client.UI.Portable.Interfaces;
using Client.UI.Portable.ViewModels;

namespace Client.UI.Portable.Classes
{
    /// <summary>
    /// Keeps the items whose title holds the term, in the groups that still have items.
    /// </summary>
    public class CollectionByTitleFilter : ICollectionFilter
    {
        public string Term { get; set; }

        public List<CollectionGroupViewModel> Filter(List<CollectionGroupViewModel> sourceCollectionGroups)
        {
            // The same list object is returned, not a copy, when there is nothing to filter.
            if (sourceCollectionGroups == null || string.IsNullOrEmpty(Term))
            {
                return sourceCollectionGroups;
            }

            // The new groups share their Subscription and items with the source. With term "net",
            // "ASP.NET" is kept, while a group whose titles are all null or unmatched is dropped.
            return sourceCollectionGroups
                .Select(g => new CollectionGroupViewModel
                {
                    Subscription = g.Subscription,
                    ContentItems = g.ContentItems.Where(i => i.Title != null && i.Title.ToLowerInvariant().Contains(Term.ToLowerInvariant())).ToList()
                })
                .Where(g => g.ContentItems.Count > 0)
                .ToList();
        }
    }
}
