/*
 * A marker attribute with no members, allowed on parameters only.
 */
using System;

namespace Client.UI.Portable.Properties
{
    [AttributeUsage(AttributeTargets.Parameter)]
    public class PathReferenceAttribute : Attribute
    {
    }
}
