/*
 * Asynchronously supplies the list of collection groups to display.
 */
namespace Client.UI.Portable.Interfaces
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Client.UI.Portable.ViewModels;

    public interface ICollectionProvider
    {
        Task<List<CollectionGroupViewModel>> Get();
    }
}
