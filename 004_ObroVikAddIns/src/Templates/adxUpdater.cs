/*
 * Decides when and how the running add-in offers an update, using AutoUpdateSettings loaded
 * through FromFile and the INetworkUpdate object that describes the host add-in. DoAutoUpdate
 * drives the cached path. It stops if the settings record a postponement or a skipped version,
 * shows the install dialog when the settings already name a version newer than the assembly's, and
 * otherwise hands a version check to the downloader process through Updater.
 * CheckForUpdatesAtStartup_ClickTwice and CheckForUpdatesViaRibbon instead call
 * Updater.CheckForUpdates directly and show a message box. Answers are written back to the
 * settings: No records a version to skip, and Retry sets a date before which checks are postponed.
 */
using System;
using System.Windows.Forms;
using ObroVik.AddIns.Common;
using AddinExpress.MSO;
using System.Diagnostics;

namespace ObroVik.AddIns.Templates {
    public static class adxUpdater {
        #region static
        /// <summary>
        /// Reports whether any process named IxneNexDownloader, matched by name without extension,
        /// exists on the local machine.
        /// </summary>
        public static bool IxneNexDownloaderRunning() {
            string processName = "IxneNexDownloader";
            Process[] processes = Process.GetProcessesByName(processName);
            if (processes.Length > 0) {
                Trace.WriteLine("@@@ IxneNexDownloaderRunning");
                return true;
            } else {
                return false;
            }
        }


        /// <summary>
        /// The skip test runs first, so a postponement or skipped version suppresses both the
        /// dialog and the version check. Because of &amp;&amp;, the dialog opens only when the
        /// settings report a newer version. Any answer other than Yes, including No, Retry and
        /// None, falls through to the else branch and still starts a check.
        /// </summary>
        public static void DoAutoUpdate(INetworkUpdate networkUpdateObject) {
            Trace.WriteLine("@@@ DoAutoUpdate");


            if (adxUpdater.СheckFileIfUserSkipedCurrentVersionOrWantDesideLater(networkUpdateObject)) {
                Trace.WriteLine("@@@ Skip (СheckFileIfUserSkipedCurrentVersionOrWantDesideLater)");
            } else if (adxUpdater.СheckFileForNewVersion(networkUpdateObject) && DialogResult.Yes == AddIns.Templates.adxUpdater.AnotherProcess.DialogWithSkippingToDownloadLatestVersionAndRunInstall(networkUpdateObject)) {
                //downloaded and installed while showing dialog
            } else {
                Trace.WriteLine("@@@ CheckForNewVersionToUpdateFile");
                AddIns.Templates.adxUpdater.AnotherProcess.CheckForNewVersionToUpdateFile(networkUpdateObject);
            }


        }

        /// <summary>
        /// Check for new version and allow to download new installer file
        /// </summary>
        public static void CheckForUpdatesAtStartup_ClickTwice(INetworkUpdate networkUpdateObject) {
            // Nothing happens unless the startup-check setting is on. The same flag is passed by
            // ref to the dialog's check box and saved back, so unticking it turns off later
            // startup messages.
            bool showMessageAtStartup = networkUpdateObject.CheckForUpdatesAtStartup;
            if (showMessageAtStartup) {
                UpdateInfo info;
                System.Version currentVersion = ObroVik.AddIns.Common.Updater.getVersion(networkUpdateObject.GetType().Assembly);
                // Passes null where CheckForUpdatesViaRibbon passes the stored settings, and this
                // method writes nothing back to the settings file.
                if (ObroVik.AddIns.Common.Updater.CheckForUpdates(out info, currentVersion.ToString(), networkUpdateObject.VersionAdditionalInfoFilePath(), networkUpdateObject.CheckOnlyRelease, null)) {
                    // An empty UserLinkMessage suppresses the dialog even when a newer version was
                    // found.
                    if ((info != null) && (info.LastVersionMessage.UserLinkMessage.Length > 0)) {
                        // OK and Cancel are offered only when the server message or the add-in
                        // asks for updating on OK; otherwise the box has a single OK button.
                        MessageBoxButtons buttons = (info.LastVersionMessage.UpdateWhenOkClicked || networkUpdateObject.UpdateWhenOkClicked) ?
                            MessageBoxButtons.OKCancel : MessageBoxButtons.OK;
                        // The first format argument is the link, which is the page when
                        // UseLinkPageAsDefault is set and the installer file otherwise. The second
                        // argument is the user message text.
                        string messageFromServer = string.Format(ObroVik.AddIns.Templates.Localization.messages.NewVersionAvailable,
                            (info.LastVersionMessage.UseLinkPageAsDefault) ? info.LastVersionMessage.UpdateLinkPage : info.LastVersionMessage.UpdateLinkFile,
                            info.LastVersionMessage.UserLinkMessage);

                        DialogResult msgRes = Messages.ShowInformationLink(messageFromServer, networkUpdateObject.ProductName,
                            buttons, ObroVik.AddIns.Templates.Localization.messages.CheckForUpdatesAtStartup, ref showMessageAtStartup);
                        networkUpdateObject.CheckForUpdatesAtStartup = showMessageAtStartup;
                        // The update starts only on OK under the same flag test that chose the
                        // buttons, so a plain OK box starts nothing.
                        if (msgRes == DialogResult.OK && (info.LastVersionMessage.UpdateWhenOkClicked || networkUpdateObject.UpdateWhenOkClicked)) {

                            ObroVik.AddIns.Common.Updater.AnotheThread_AdxUpdateStart(networkUpdateObject, info);

                        }
                    }
                }
            }
        }

        public static bool СheckFileIfUserSkipedCurrentVersionOrWantDesideLater(INetworkUpdate networkUpdateObject) {

            // The postponement date is checked before the skipped version. Either one returns
            // true, which DoAutoUpdate treats as skip.
            AutoUpdateSettings auSettings = AutoUpdateSettings.FromFile();
            System.Version currentVersion = ObroVik.AddIns.Common.Updater.getVersion(networkUpdateObject.GetType().Assembly);

            if (auSettings.IsNextCheckLaterNow()) {
                Trace.WriteLine("@@@  IsNextCheckLaterNow");
                return true;

            } else if (auSettings.IsSkippedVersion(currentVersion.ToString())) {
                Trace.WriteLine("@@@  IsSkippedVersion");
                return true;

            }

            return false;
        }

        public static bool СheckFileForNewVersion(INetworkUpdate networkUpdateObject) {

            AutoUpdateSettings auSettings = AutoUpdateSettings.FromFile();
            System.Version currentVersion = ObroVik.AddIns.Common.Updater.getVersion(networkUpdateObject.GetType().Assembly);

            // Returns true only when a latest version is stored and isGreaterVersion ranks it
            // above the running assembly's version.
            if (!string.IsNullOrEmpty(auSettings.LatestAvailableVersion)) {

                if (ObroVik.AddIns.Common.Updater.isGreaterVersion(auSettings.LatestAvailableVersion.ToString(), currentVersion.ToString())) {

                    Trace.WriteLine(string.Format("@@@ СheckFileForNewVersion true currentVersion {0} latestAvailableVersion {1}", currentVersion, auSettings.LatestAvailableVersion));

                    return true;
                }
            }

            Trace.WriteLine(string.Format("@@@ СheckFileForNewVersion false auSettings.LatestAvailableVersion is empty"));
            return false;
        }

        /// <summary>
        /// Applies the same test as СheckFileForNewVersion but returns the stored UpdateLinkPage.
        /// An empty result means no newer version is recorded, or the stored page itself is empty.
        /// </summary>
        public static string GetUpdateLinkPageForNewVersion(INetworkUpdate networkUpdateObject) {

            AutoUpdateSettings auSettings = AutoUpdateSettings.FromFile();
            System.Version currentVersion = ObroVik.AddIns.Common.Updater.getVersion(networkUpdateObject.GetType().Assembly);

            if (!string.IsNullOrEmpty(auSettings.LatestAvailableVersion)) {
                if (ObroVik.AddIns.Common.Updater.isGreaterVersion(auSettings.LatestAvailableVersion.ToString(), currentVersion.ToString())) {
                    return auSettings.LastVersionMessage.UpdateLinkPage;
                }
            }
            Trace.WriteLine(string.Format("@@@ GetUpdateLinkPageForNewVersion "));
            return string.Empty;
        }


        /// <summary>
        /// Check for new version and allow to download new installer file
        /// </summary>
        public static void CheckForUpdatesViaRibbon(INetworkUpdate networkUpdateObject) {
            UpdateInfo info;
            // The same settings instance is passed to the check and later stamped and updated with
            // the user's choice. The null guards below keep the method working without it.
            AutoUpdateSettings auSettings = AutoUpdateSettings.FromFile();
            System.Version currentVersion = ObroVik.AddIns.Common.Updater.getVersion(networkUpdateObject.GetType().Assembly);
            if (ObroVik.AddIns.Common.Updater.CheckForUpdates(out info, currentVersion.ToString(), networkUpdateObject.VersionAdditionalInfoFilePath(), networkUpdateObject.CheckOnlyRelease, auSettings)) {
                if ((info != null) && (info.LastVersionMessage.UserLinkMessage.Length > 0)) {
                    info.IxneNexProduct = networkUpdateObject.ProductName;
                    string messageFromServer = string.Format(ObroVik.AddIns.Templates.Localization.messages.NewVersionAvailable,
                        (info.LastVersionMessage.UseLinkPageAsDefault) ? info.LastVersionMessage.UpdateLinkPage : info.LastVersionMessage.UpdateLinkFile,
                        info.LastVersionMessage.UserLinkMessage);

                    // The download URL comes from the check result, and the local destination path
                    // is derived from it. Product is not set here, unlike in the cached-dialog
                    // path.
                    var s = new AutoUpdateState {
                        downloadFileUrl = info.MsiUrl,
                        destinationFile = ObroVik.AddIns.Common.Updater.GetDestinationFile(info.MsiUrl)
                    };


                    DialogResult msgRes = Messages.ShowAutoUpdateMessage(messageFromServer, networkUpdateObject.ProductName, s, true);

                    if (auSettings != null) {
                        // The check time is stamped for every answer, before any action is taken
                        // on it.
                        auSettings.LastCheckedDateTime = AutoUpdateSettings.CustomNow;
                        auSettings.Save();
                    }
                    if (msgRes == DialogResult.Yes) {

                        ObroVik.AddIns.Common.Updater.AnotheThread_RunIxneNexDownloaderForDownloadAndInstall(networkUpdateObject, info);

                    }
                    if (auSettings != null && msgRes == DialogResult.No) { //Skip this instalation
                        auSettings.SkipToThisVersion = info.Version;
                        auSettings.Save();
                    }
                    if (auSettings != null && msgRes == DialogResult.Retry) { //Don't check later
                        // Math.Abs keeps the postponement in the future: SkipDays of -7 or 7 both
                        // set the next check to seven days after CustomNow.
                        auSettings.NextCheckAfterThisDate = AutoUpdateSettings.CustomNow.AddDays(Math.Abs(auSettings.SkipDays));
                        auSettings.Save();
                    }



                }
            }
        }

        #endregion
        public static class AnotherProcess {
            /// <summary>
            /// Builds the update info only from the stored settings, with no network check, and
            /// forces UseLinkPageAsDefault so the dialog links to the download page. It returns
            /// Yes, No or Retry after acting on them. It returns None when the stored message text
            /// is empty or the dialog gives any other answer, and DoAutoUpdate treats only Yes as
            /// handled.
            /// </summary>
            public static DialogResult DialogWithSkippingToDownloadLatestVersionAndRunInstall(INetworkUpdate networkUpdateObject) {

                AutoUpdateSettings auSettings = AutoUpdateSettings.FromFile();
                Version currentVersion = ObroVik.AddIns.Common.Updater.getVersion(networkUpdateObject.GetType().Assembly);



                UpdateInfo info = new UpdateInfo();
                info.CurrentVersion = currentVersion.ToString();

                info.Version = auSettings.LatestAvailableVersion;
                info.MsiUrl = auSettings.LatestAvailableMsiUrl;
                info.LastVersionMessage.UpdateLinkFile = auSettings.LastVersionMessage.UpdateLinkFile;
                info.LastVersionMessage.UpdateLinkPage = auSettings.LastVersionMessage.UpdateLinkPage;
                info.LastVersionMessage.UserLinkMessage = auSettings.LastVersionMessage.UserLinkMessage;
                info.LastVersionMessage.UserNoteMessage = auSettings.LastVersionMessage.UserNoteMessage;
                info.LastVersionMessage.UseLinkPageAsDefault = true;
                Debug.Assert(info.LastVersionMessage.UseLinkPageAsDefault);

                if ((info.LastVersionMessage.UserLinkMessage.Length > 0)) {

                    info.IxneNexProduct = networkUpdateObject.ProductName;
                    string messageFromServer = string.Format(ObroVik.AddIns.Templates.Localization.messages.NewVersionAvailable,
                        (info.LastVersionMessage.UseLinkPageAsDefault) ? info.LastVersionMessage.UpdateLinkPage : info.LastVersionMessage.UpdateLinkFile,
                        info.LastVersionMessage.UserLinkMessage);

                    var s = new AutoUpdateState {
                        downloadFileUrl = info.MsiUrl,
                        destinationFile = ObroVik.AddIns.Common.Updater.GetDestinationFile(info.MsiUrl),
                        Product = networkUpdateObject.ProductCode
                    };


                    DialogResult msgRes = Messages.ShowAutoUpdateMessage(messageFromServer, networkUpdateObject.ProductName, s, false);
                    if (msgRes == DialogResult.Yes) {
                        Trace.WriteLine("@@@ Close Excel");
                        // Lets pending window messages run, so the dialog can finish closing
                        // before the host is shut down.
                        Application.DoEvents();

                        networkUpdateObject.CloseHost();
                        // Starts an install of the file at destinationFile, which is derived from
                        // the stored MSI URL, passing the product code and the add-in culture.
                        ObroVik.AddIns.Common.Updater.RunIxneNexDownloaderForInstall(Downloader_Operation.INSTALL, s.Product, ObroVik.AddIns.Common.adxAddinUtils.AddinCulture, s.destinationFile);
                        return msgRes;
                    }
                    if (msgRes == DialogResult.No) { //Skip this instalation
                        auSettings.SkipToThisVersion = info.Version;
                        auSettings.Save();
                        return msgRes;
                    }
                    if (msgRes == DialogResult.Retry) { //Don't check later
                        auSettings.NextCheckAfterThisDate = AutoUpdateSettings.CustomNow.AddDays(Math.Abs(auSettings.SkipDays));
                        auSettings.Save();
                        return msgRes;
                    }
                }


                return DialogResult.None;
            }

            /// <summary>
            /// Forwards the product code, culture, current version, additional-info file path and
            /// release-only flag to Updater. This is the check DoAutoUpdate starts when the cached
            /// dialog did not return Yes.
            /// </summary>
            public static void CheckForNewVersionToUpdateFile(INetworkUpdate networkUpdateObject) {

                ObroVik.AddIns.Common.Updater.AnotheThread_RunIxneNexDownloaderForCheckNewVersionToUpdateFile(networkUpdateObject.ProductCode, networkUpdateObject.Culture, networkUpdateObject.CurrentVersion, networkUpdateObject.VersionAdditionalInfoFilePath(), networkUpdateObject.CheckOnlyRelease);

            }

            /// <summary>
            /// Takes the same arguments as CheckForNewVersionToUpdateFile but calls Updater's plain
            /// check-new-version variant.
            /// </summary>
            public static void CheckForNewVersionAtStartup(INetworkUpdate networkUpdateObject) {
                Trace.WriteLine("@@@ CheckForNewVersionAtStartup");
                ObroVik.AddIns.Common.Updater.AnotheThread_RunIxneNexDownloaderForCheckNewVersion(networkUpdateObject.ProductCode, networkUpdateObject.Culture, networkUpdateObject.CurrentVersion, networkUpdateObject.VersionAdditionalInfoFilePath(), networkUpdateObject.CheckOnlyRelease);
            }
        }
    }
}
