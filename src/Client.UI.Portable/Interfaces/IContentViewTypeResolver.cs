/*
 * Chooses a view type from a content MIME type.
 */
namespace Client.UI.Portable.Interfaces
{
    using System;

    public interface IContentViewTypeResolver
    {
        Type Resolve(string mimeType);
    }
}
