/*
 * Event arguments carrying one PostBinding from whoever raises the event to its handlers.
 */
using System;
using Client.Core.Portable.Models;

namespace Client.UI.Portable.ViewModels
{
    public class BindingEventArgs : EventArgs
    {
        public BindingEventArgs(PostBinding binding)
        {
            // Stored without checking, so a null binding is accepted.
            Binding = binding;
        }

        public PostBinding Binding { get; set; }
    }
}
