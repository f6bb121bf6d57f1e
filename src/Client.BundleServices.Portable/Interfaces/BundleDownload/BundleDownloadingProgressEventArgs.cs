/*
 * Carries a download's progress fraction to the progress handler passed to Download.
 */
using System;

namespace Client.BundleServices.Portable.Interfaces.BundleDownload
{
    public class BundleDownloadingProgressEventArgs : EventArgs
    {
        /// <summary>
        /// From 0 to 1.
        /// </summary>
        public float Progress { get; set; }
    }
}
