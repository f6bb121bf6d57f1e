/*
 * Search capability, with a check for whether a term can be searched.
 */
namespace Client.UI.Portable.Interfaces
{
    public interface ISearchingObject
    {
        bool CanSearch(string term);

        void Search(string term);
    }
}
