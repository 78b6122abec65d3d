/*
 * Writes timestamped text lines to one log file per day inside a Logs folder, keeping at most ten
 * files there. Each constructor fixes the folder and product details, records itself as the static
 * Instance, and calls init. Init prunes old files, opens the day's file for appending and writes a
 * start line. AddMessage and AddException go through addLine, which writes only while Enabled is
 * set and a file is open. Dispose writes an end line, closes the file and clears Instance, and
 * every file and directory error is caught and ignored.
 */
using System;
using System.IO;
using System.Linq;
using System.Diagnostics;
using ObroVik.AddIns.Templates.Localization;

namespace ObroVik.AddIns.Common
{
  ///<summary >
  /// Logger.
  ///</summary >
  public class Logger : ILogger
  {
    private const string folderName = "Logs";
    private const int maxLogFilesCount = 10;
    private const string fileNameFormat = "{0}.log";
    private const string fileNameCollectionFormat = "{0}_C.log";
    private const string exceptionFormat = "Exception in {0}: {1}";
    /// <summary>
    /// Default folder for the constructor that takes no folder argument: a Logs directory under the
    /// temp path and the localized logger folder name, with the product name appended per instance.
    /// </summary>
    private static string defaultFolderPath = Path.Combine(Path.GetTempPath(), strings.LoggerFolderName, "Logs");
    private string folderPath;
    private string productName;
    private string version;
    private bool isCollection;
    /// <summary>
    /// Opened by init and closed only by Dispose; while it is null, nothing is written.
    /// </summary>
    private StreamWriter fileStream;

    private static Logger _instance = null;
    /// <summary >
    /// Logger instance
    /// </summary >
    public static Logger Instance
    {
      get
      {
        return _instance;
      }
    }

    private bool enabled = true;
    /// <summary >
    /// Enabled flag.
    /// </summary >
    public bool Enabled
    {
      get
      {
        return enabled;
      }
      set
      {
        // Setting the same value does nothing. Turning logging on opens the file if it is not open
        // yet, while turning it off leaves the file open but makes addLine skip writing.
        if (enabled == value)
          return;
        enabled = value;
        if (enabled)
          init();
      }
    }

    #region .ctor

    ///<summary >
    /// Initializes a new instance of the Logger class.
    ///</summary >
    public Logger(string _folderPath, string _productName, string _version, bool _isCollection, bool _enabled)
    {
      _instance = this;
      folderPath = Path.Combine(_folderPath, folderName);
      productName = _productName;
      version = _version;
      isCollection = _isCollection;
      // When _enabled is true, the setter returns early because enabled starts true, so the
      // explicit init call below is what opens the file; when false, init returns at once.
      Enabled = _enabled;
      init();
    }

    ///<summary >
    /// Initializes a new instance of the Logger class.
    ///</summary >
    public Logger(string _folderPath, string _productName, string _version, bool _isCollection)
    {
      _instance = this;
      folderPath = Path.Combine(_folderPath, folderName);
      productName = _productName;
      version = _version;
      isCollection = _isCollection;
      init();
    }

    ///<summary >
    /// Initializes a new instance of the Logger class.
    ///</summary >
    public Logger(string _productName, string _version, bool _isCollection, bool _enabled)
    {
      _instance = this;
      folderPath = Path.Combine(defaultFolderPath, _productName);
      productName = _productName;
      version = _version;
      isCollection = _isCollection;
      Enabled = _enabled;
      init();
    }

    #endregion .ctor

    #region Inits

    public void Dispose()
    {
      try
      {
        _instance = null;
        if (fileStream == null)
          return;
        addEndLine();
        fileStream.Close();
        fileStream = null;
      }
      catch (Exception)
      {
      }
    }

    private void init()
    {
      if (!Enabled)
        return;
      if (fileStream != null)
        return;
      try
      {
        clear();
        if (!Directory.Exists(folderPath))
          Directory.CreateDirectory(folderPath);
        // The name is the current date in MM-dd-yyyy form plus .log, or _C.log for a collection.
        // Because the file is opened for appending, every run on the same day shares one file.
        var fileName = string.Format(isCollection ? fileNameCollectionFormat : fileNameFormat, DateTime.Now.ToString("MM-dd-yyyy"));
        fileStream = new StreamWriter(Path.Combine(folderPath, fileName), true);
        addStartLine();
      }
      catch (Exception)
      {
      }
    }

    private void clear()
    {
      try
      {
        if (!Directory.Exists(folderPath))
          return;

        var dirInfo = new DirectoryInfo(folderPath);
        if (dirInfo == null)
          return;

        var files = dirInfo.GetFiles();
        // Pruning runs before today's file is opened: with 12 files, the loop deletes the two
        // oldest and leaves 10, and a new file may then make 11.
        if (files == null || files.Count() == 0 || files.Count() <= maxLogFilesCount)
          return;

        var filesByDate = files.OrderBy(f => f.LastWriteTime).ToList();
        // Files are deleted oldest first by last write time; a file that cannot be deleted is
        // skipped and stays on disk.
        while (filesByDate.Count > maxLogFilesCount && filesByDate.Count > 0)
        {
          try
          {
            File.Delete(filesByDate[0].FullName);
          }
          catch (Exception)
          {
          }
          filesByDate.RemoveAt(0);
        }
      }
      catch (Exception)
      {
      }
    }
    #endregion Inits

    #region Messages

    private void addLine(string str)
    {
      if (!Enabled)
        return;
      try
      {
        if (fileStream == null)
          return;
        if (str == null)
          return;
        // An empty string is written as a bare blank line, which addEndLine uses to separate runs;
        // other text gets a general date-time prefix.
        if (string.IsNullOrEmpty(str))
          fileStream.WriteLine(str);
        else
          fileStream.WriteLine(string.Format("{0} - {1}", DateTime.Now.ToString("G"), str));
        // Flushing after each line puts it in the file at once instead of waiting for Dispose.
        fileStream.Flush();
      }
      catch (Exception)
      {
      }
    }

    private void addStartLine()
    {
      addLine(string.Format("*** {0} version {1} started. ***", productName, version));
    }

    private void addEndLine()
    {
      addLine(string.Format("*** {0} version {1} ended. ***", productName, version));
      addLine(string.Empty);
    }

    /// <summary>
    /// Add new message to log file
    /// </summary>
    /// <param name="message">Text of message</param>
    public void AddMessage(string message)
    {
      addLine(message);
    }

    /// <summary>
    /// Add absent method exception to log file
    /// </summary>
    /// <param name="methodName">Method name</param>
    /// <param name="ex">Exception</param>
    public void AddException(string methodName, Exception ex)
    {
      // ex.ToString() includes the exception type, message and stack trace.
      addLine(string.Format(exceptionFormat, methodName, ex.ToString()));
    }

    ///<summary >
    /// Open last log file
    ///</summary >
    public void ShowLastFile()
    {
      string path = null;
      try
      {
        if (!Directory.Exists(folderPath))
          return;

        var dirInfo = new DirectoryInfo(folderPath);
        if (dirInfo == null)
          return;

        var files = dirInfo.GetFiles();
        if (files.Count() == 0)
          return;

        // The file with the latest last write time is the one passed to Process.Start.
        var listFiles = files.OrderBy(f => f.LastWriteTime).ToList();
        path = listFiles[listFiles.Count - 1].FullName;
        
        if (!string.IsNullOrEmpty(path))
          Process.Start(path);
      }
      catch (Exception)
      {
      }
    }
    #endregion Messages
  }
}
