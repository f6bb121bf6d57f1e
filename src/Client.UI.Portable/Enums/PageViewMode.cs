/*
 * Page layout modes with explicit values; None is zero, the default for an unset field.
 */
namespace Client.UI.Portable.Enums
{
    public enum PageViewMode
    {
        None = 0,
        Single = 1,
        Double = 2,
        Custom = 3
    }
}
