/*
 * One target that a post can be shared with, identified by Id, Title and Type. Its Select and
 * Remove commands add it to or take it out of the owning PostSharingViewModel's SelectedItems.
 * That view model's collection handler then moves it out of or back into AvailableItems.
 */
using Cirrious.MvvmCross.ViewModels;
using Client.UI.Portable.Enums;
using System;

namespace Client.UI.Portable.ViewModels
{
	public class ObjectToShareViewModel : MvxViewModel
	{
		private readonly PostSharingViewModel _postSharing;

		public ObjectToShareViewModel(PostSharingViewModel postSharing)
		{
			_postSharing = postSharing;

			SelectCommand = new MvxCommand(Select, CanSelect);
			RemoveCommand = new MvxCommand(Remove, CanRemove);
		}

		public string Id { get; set; }
		public string Title { get; set; }

		public ObjectToShareType Type { get; set; }

		#region Commands

		#region Select

		private bool CanSelect()
		{
			// Select is allowed only while this item is still in the available list.
			return _postSharing.AvailableItems.Contains(this);
		}

		public void Select()
		{
			_postSharing.SelectedItems.Add(this);
		}

		public MvxCommand SelectCommand { get; set; }

		#endregion Select

		#region Remove

		private bool CanRemove()
		{
			// Remove is allowed only while this item is in the selected list.
			return _postSharing.SelectedItems.Contains(this);
		}

		public void Remove()
		{
			_postSharing.SelectedItems.Remove(this);
		}

		public MvxCommand RemoveCommand { get; set; }

		#endregion Remove

		#endregion Commands
	}
}
