/*
 * Keeps two lists of share targets in step. Adding to SelectedItems takes the items out of
 * AvailableItems, and removing or clearing puts them back. A snapshot of the selection is kept
 * after every change, so a Reset, which reports no old items, can still return them. After each
 * change the feed is told to refresh its shared state.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Cirrious.MvvmCross.ViewModels;
using Client.UI.Portable.Enums;

namespace Client.UI.Portable.ViewModels
{
	public class PostSharingViewModel : MvxViewModel
	{
		private readonly FeedViewModel _feed;
		private List<ObjectToShareViewModel> _selected = new List<ObjectToShareViewModel>();

		public PostSharingViewModel(FeedViewModel feed)
		{
			_feed = feed;

			AvailableItems = new ObservableCollection<ObjectToShareViewModel>();
			SelectedItems = new ObservableCollection<ObjectToShareViewModel>();

			SelectedItems.CollectionChanged += OnSelectedItemsChanged;

			SelectItemCommand = new MvxCommand<ObjectToShareViewModel>(SelectItem, CanSelectItem);
			RemoveItemCommand = new MvxCommand<ObjectToShareViewModel>(RemoveItem, CanRemoveItem);
		}

		private void OnSelectedItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			switch (e.Action)
			{
				case  NotifyCollectionChangedAction.Add:
					// Add events list the added items in NewItems, and each one leaves the
					// available list.
					foreach (var item in e.NewItems.OfType<ObjectToShareViewModel>())
					{
						AvailableItems.Remove(item);
					}
					break;

				case NotifyCollectionChangedAction.Remove:
				case NotifyCollectionChangedAction.Reset:
					// A Reset such as Clear supplies no OldItems, so the snapshot taken before the
					// change is used instead. For example, clearing two selected items returns
					// both of them to AvailableItems.
					foreach (var item in (e.OldItems ?? _selected).OfType<ObjectToShareViewModel>())
					{
						AvailableItems.Add(item);
					}
					break;
			}

			// The snapshot is refreshed after every change so the next Reset knows what had been
			// selected.
			_selected = SelectedItems.ToList();
			_feed.RaiseIsSharedChanged();
		}

		public ObservableCollection<ObjectToShareViewModel> AvailableItems { get; set; }

		public ObjectToShareViewModel SelectedItem { get; set; }

		public ObservableCollection<ObjectToShareViewModel> SelectedItems { get; set; }

		#region Commands

		#region SelectItem

		private bool CanSelectItem(ObjectToShareViewModel item)
		{
			// Any item is accepted; the command has no precondition of its own.
			return true;
		}

		private void SelectItem(ObjectToShareViewModel item)
		{
			SelectedItems.Add(item);
		}

		public MvxCommand<ObjectToShareViewModel> SelectItemCommand { get; set; }

		#endregion SelectItem

		#region RemoveItem

		private bool CanRemoveItem(ObjectToShareViewModel item)
		{
			return true;
		}

		private void RemoveItem(ObjectToShareViewModel item)
		{
			SelectedItems.Remove(item);
		}

		public MvxCommand<ObjectToShareViewModel> RemoveItemCommand { get; set; }

		#endregion RemoveItem

		#endregion Commands
	}
}
