using System;

namespace Client.UI.Portable.Attributes
{
    /// <summary>
    /// The name under which a page can be browsed to.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BrowsableAttribute : Attribute
    {
        public BrowsableAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }
}
