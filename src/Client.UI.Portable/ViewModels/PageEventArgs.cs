/*
 * Event arguments that carry only a page number.
 */
using System;

namespace Client.UI.Portable.ViewModels
{
	public class PageEventArgs : EventArgs
	{
		public int PageNumber { get; set; }
	}
}
