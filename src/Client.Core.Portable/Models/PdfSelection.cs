/*
 * A selection in a PDF whose rectangle is kept as a string, so it serializes as a plain JSON
 * value.
 */
using System;
using Client.Core.Portable.Enums;
using Newtonsoft.Json;

namespace Client.Core.Portable.Models
{
    public class PdfSelection
    {
        public PdfSelection()
        {
            // Format N gives 32 hex digits with no hyphens; Json.NET sets properties after running
            // this constructor, so a stored Id replaces the fresh one.
            Id = Guid.NewGuid().ToString("N");
        }

        public string Id { get; set; }

        public bool IsActive { get; set; }

        public SelectionType Type { get; set; }

        public string RectAsString { get; set; }

        [JsonIgnore]
        public RectF Rect
        {
            // The rectangle is parsed again on every read, and a null string gives null.
            get { return RectAsString == null ? null : RectF.Parse(RectAsString); }
        }
    }
}
