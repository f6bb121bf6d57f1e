/*
 * A named group with an id and a list of its users.
 */
using System.Collections.Generic;

namespace Portable.Core.Models.Social
{
    public class Group
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public List<User> Users { get; set; }
    }
}
