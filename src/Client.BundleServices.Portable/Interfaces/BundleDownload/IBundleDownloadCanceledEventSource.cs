/*
 * Raising this event cancels a running StandaloneBundleManager.Download that subscribed to it.
 */
using System;

namespace Client.BundleServices.Portable.Interfaces.BundleDownload
{
    public interface IBundleDownloadCanceledEventSource
    {
        event EventHandler BundleDownloadCanceled;
    }
}
