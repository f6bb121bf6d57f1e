/*
 * A post binding that also carries a PDF selection.
 */
namespace Client.Core.Portable.Models
{
    public class PdfPostBinding : PostBinding
    {
        public PdfSelection PdfSelection { get; set; }

        public static PdfPostBinding FromBinding(PostBinding binding)
        {
            // The JSON round trip copies the base fields and any extension-data fields into the
            // derived type.
            return FromBase64<PdfPostBinding>(ToBase64(binding));
        }
    }
}
