/*
 * Converts both ways between a PDF selection view model plus a title and the PdfPostBinding model.
 */
namespace Client.UI.Portable.Interfaces.Converters
{
    using Client.Core.Portable.Models;
    using ViewModels;

    public interface IPdfBindingConverter
    {
        PdfPostBinding ToModel(PdfSelectionViewModel viewModel, string title);
        
        PdfSelectionViewModel ToViewModel(PdfPostBinding binding);
    }
}
