namespace Client.BundleServices.Portable.Interfaces
{
    public interface IBundleManager
    {
        /// <summary>
        /// Closes the bundles that are open.
        /// </summary>
        void Clear();
    }
}
