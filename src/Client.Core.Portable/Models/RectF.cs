/*
 * A float rectangle that writes itself as X;Y;Width;Height and parses that same form back.
 */
using System.Globalization;
using System.Linq;

namespace Client.Core.Portable.Models
{
    public class RectF
    {
        public float X { get; set; }

        public float Y { get; set; }

        public float Width { get; set; }

        public float Height { get; set; }

        public override string ToString()
        {
            // The round-trip format and invariant culture keep the text exact and
            // culture-independent, e.g. 1.5;2;10;20.
            return string.Join(";", new[] { X, Y, Width, Height }.Select(v => v.ToString("R", CultureInfo.InvariantCulture)));
        }

        public static RectF Parse(string value)
        {
            // Fewer than four numbers throw IndexOutOfRangeException on the next line, and numbers
            // after the fourth are ignored.
            var v = value.Split(';').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
            return new RectF { X = v[0], Y = v[1], Width = v[2], Height = v[3] };
        }
    }
}
