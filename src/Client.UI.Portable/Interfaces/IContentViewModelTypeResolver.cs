/*
 * Chooses a view model type from a content MIME type.
 */
namespace Client.UI.Portable.Interfaces
{
    using System;

    public interface IContentViewModelTypeResolver
    {
        Type Resolve(string mimeType);
    }
}
