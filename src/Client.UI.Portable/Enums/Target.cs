/*
 * Where a navigation opens, either the current page or a new tab. No member is zero, so
 * default(Target) matches no named member.
 */
namespace Client.UI.Portable.Enums
{
    public enum Target
    {
        Self = 1,
        NewTab = 2
    }
}
