/*
 * Implements IAppProcess with one settable IsActive flag and no other behavior.
 */
using Client.UI.Portable.Interfaces;

namespace Client.UI.Portable.Classes
{
    public class AppProcess : IAppProcess
    {
        public bool IsActive { get; set; }
    }
}
