/*
 * Maps a URI to the view model type that handles it.
 */
namespace Client.UI.Portable.Interfaces
{
    using System;

    public interface IViewModelTypeResolver
    {
        Type Resolve(string uri);
    }
}
