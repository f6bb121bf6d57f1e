/*
 * A subscription with an id and a name.
 */
namespace Portable.Core.Models
{
    public class Subscription
    {
        public string Id { get; set; }

        public string Name { get; set; }
    }
}
