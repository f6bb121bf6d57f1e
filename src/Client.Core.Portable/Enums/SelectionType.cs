/*
 * Enumeration with two named values, Comment and Rect.
 */
namespace Client.Core.Portable.Enums
{
    public enum SelectionType
    {
        Comment = 0,
        Rect = 1
    }
}
