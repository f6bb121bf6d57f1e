/*
 * Converts between a PDF rectangle selection in the UI and the binding model attached to a post.
 * The outgoing direction stores the rectangle as text and builds a display title.
 */
using System;
using Client.Core.Portable.Enums;
using Client.Core.Portable.Models;
using Client.UI.Portable.Interfaces.Converters;
using Client.UI.Portable.ViewModels;

namespace Client.UI.Portable.Classes.Converters
{
    public class PdfBindingConverter : IPdfBindingConverter
    {
        public PdfPostBinding ToModel(PdfSelectionViewModel viewModel, string title)
        {
            return new PdfPostBinding
            {
                PageNumber = viewModel.PageNumber,
                PdfSelection = new PdfSelection
                {
                    RectAsString = viewModel.Rect.ToString(),
                    Type = SelectionType.Rect
                },
                Type = "pdf:rect",
                Title = String.Format("{0}, {1} {2}", title, "стр.", viewModel.PageNumber)
            };
        }

        public PdfSelectionViewModel ToViewModel(PdfPostBinding binding)
        {
            // Reads straight from the binding's PdfSelection, so a binding without one fails here.
            return new PdfSelectionViewModel
            {
                Id = binding.PdfSelection.Id,
                IsActive = binding.PdfSelection.IsActive,
                PageNumber = binding.PageNumber,
                Rect = binding.PdfSelection.Rect,
                Type = binding.PdfSelection.Type
            };
        }
    }
}
