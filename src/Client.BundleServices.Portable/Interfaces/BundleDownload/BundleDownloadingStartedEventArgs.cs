/*
 * Passed to Download's started handler before fetching; it carries no data.
 */
using System;

namespace Client.BundleServices.Portable.Interfaces.BundleDownload
{
    public class BundleDownloadingStartedEventArgs : EventArgs
    {
    }
}
