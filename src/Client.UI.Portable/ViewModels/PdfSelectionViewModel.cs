/*
 * A marked area on a PDF page with a page number, rectangle, active flag and kind; the kind
 * defaults to Comment. Equality compares Id only.
 */
using System;
using Cirrious.MvvmCross.ViewModels;
using Client.Core.Portable.Enums;
using Client.Core.Portable.Models;

namespace Client.UI.Portable.ViewModels
{
	public class PdfSelectionViewModel : MvxNotifyPropertyChanged, IEquatable<PdfSelectionViewModel>
	{
		private bool _isActive;
		private SelectionType _type;

		public PdfSelectionViewModel()
		{
			Type = SelectionType.Comment;
		}

		public string Id { get; set; }

		public string PageNumber { get; set; }

		public int PageNumberAsInt
		{
			get
			{
				int result;
				if (int.TryParse(PageNumber, out result))
				{
					// PageNumber is one-based text, so "3" gives index 2, while empty or
					// non-numeric text gives -1.
					return result - 1;
				}

				return -1;
			}
		}

		public RectF Rect { get; set; }

		public bool IsActive
		{
			get
			{
				return _isActive;
			}
			set
			{
				_isActive = value;

				RaisePropertyChanged(() => IsActive);
			}
		}

		public SelectionType Type
		{
			get
			{
				return _type;
			}
			set
			{
				_type = value;

				RaisePropertyChanged(() => Type);
			}
		}

		public bool Equals(PdfSelectionViewModel other)
		{
			// Two selections with the same Id are equal even when their page or rectangle differ.
			return Id == other.Id;
		}
	}
}
