/*
 * Marks the case where the main view model is needed but not yet loaded.
 */
using System;

namespace Client.UI.Portable.Exceptions
{
    public class MainViewModelNotLoadedException : Exception
    {
    }
}
