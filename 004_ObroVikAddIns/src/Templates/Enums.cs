namespace ObroVik.AddIns.Templates
{
    #region Downloader

    /// <summary>
    /// Downloader_Host enum. IxneNex Downloader
    /// </summary>
    public enum Downloader_Host
    {
        /// <summary>
        /// Excel is 0, so a Downloader_Host that was never set means Excel.
        /// </summary>
        Excel = 0,
        Outlook = 1,
        Word = 2,
    }

    /// <summary>
    /// Downloader_IxneNexProduct enum. IxneNex Downloader
    /// </summary>
    public enum Downloader_IxneNexProduct
    {
        /// <summary>
        /// unknown is 0, so a product that was never set reads as unknown.
        /// </summary>
        unknown = 0,
        xlSuite = 1,
        olSuite = 2
    }

    /// <summary>
    /// Downloader_InstallMode enum. IxneNex Downloader
    /// </summary>
    public enum Downloader_InstallMode
    {
        /// <summary>
        /// Standard is 0, the value any unset install mode takes.
        /// </summary>
        Standard = 0, 
        Passive = 1,
        Quiet = 2,
        OnlyCancel = 3,
        Uninstall = 4
    }

    /// <summary>
    /// Downloader_DownloadMode enum. IxneNex Downloader
    /// </summary>
    public enum Downloader_DownloadMode
    {
        /// <summary>
        /// None is 0, so a download mode that was never set means None.
        /// </summary>
        None = 0,
        WithUi = 1,
        NoUi = 2 
    }

    public enum Downloader_Operation
    {
        /// <summary>
        /// ONLY_CHECK_NEWVERSION is 0 and is the default operation.
        /// </summary>
        ONLY_CHECK_NEWVERSION = 0,
        CHECK_NEWVERSION_DOWNLOAD_INSTALL = 1,
        DOWNLOAD_INSTALL = 2,
        INSTALL = 3
    }

    #endregion Downloader
}
