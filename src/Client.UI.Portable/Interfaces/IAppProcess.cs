/*
 * Exposes a settable flag for whether the app process is active.
 */
namespace Client.UI.Portable.Interfaces
{
    public interface IAppProcess
    {
        bool IsActive { get; set; }
    }
}
