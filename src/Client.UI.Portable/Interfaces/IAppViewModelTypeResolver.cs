/*
 * Maps an app URI string to the view model type used for it.
 */
namespace Client.UI.Portable.Interfaces
{
    using System;

    public interface IAppViewModelTypeResolver
    {
        Type Resolve(string uri);
    }
}
