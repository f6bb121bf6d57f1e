/*
 * Distinguishes a user from a group as a share target, with None for neither.
 */
namespace Client.UI.Portable.Enums
{
    public enum ObjectToShareType
    {
        None,
        User,
        Group
    }
}
