/*
 * Implements IAttributeSerializerFactory and declares no members of its own.
 */
using Client.BundleServices.Portable.Interfaces;

namespace Client.BundleServices.Portable.Classes.Attributes
{
    public class AttributeSerializerFactory : IAttributeSerializerFactory
    {
    }
}
