/*
 * Declares what an updatable product exposes: version, name, product code, culture and options,
 * update checks and launches through a given proxy, paths for version data files, and closing the
 * host.
 */
using System.Net;
using System.Globalization;

namespace ObroVik.AddIns.Templates
{
    /// <summary>
    /// INetworkUpdate interface.
    /// </summary>
    public interface INetworkUpdate
    {
        string CurrentVersion { get; }
        string CheckForMSIUpdates(IWebProxy proxy);
        void LaunchMSIUpdates(IWebProxy proxy, string updateUrl);
        string VersionInfoFilePath();
        string VersionAdditionalInfoFilePath();

        string ProductName { get; }
        Downloader_IxneNexProduct ProductCode { get; }
        /// <summary>
        /// Only this property has a setter; every other property is read-only to callers.
        /// </summary>
        bool CheckForUpdatesAtStartup { get; set; }

        bool UpdateWhenOkClicked { get; }
        bool CheckOnlyRelease { get; }
        CultureInfo Culture { get; }
        void CloseHost();
    }
}
