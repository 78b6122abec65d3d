using System;
using Microsoft.Win32;
using System.Runtime.InteropServices;

namespace ObroVik.AddIns.Common
{
  /// <summary>
  /// Display Mode (ObroVik.AddIns.XL.DisplayMode) setting parameters
  /// </summary>
  [ComVisible(false)]
  public class DisplayModeParameters
  {
    public string RegPath;
    /// <summary>
    /// Nothing in this class sets the shared instance; callers must assign it before reading
    /// Instance or they get null.
    /// </summary>
    private static DisplayModeParameters _instance = null;

    /// <summary>
    /// DisplayModeParameters instance
    /// </summary>
    public static DisplayModeParameters Instance
    {
      get
      {
        return _instance;
      }
      set
      {
        _instance = value;
      }
    }

    public DisplayModeParameters(string regPath)
    {
      RegPath = regPath;
    }

    #region Registry

    /// <summary>
    /// Set value by registy key
    /// </summary>
    /// <param name="keyName">registry key name</param>
    /// <param name="val">value</param>
    private void setRegistryValue(string keyName, Object val)
    {
      // With no registry path every write is silently dropped.
      if (string.IsNullOrEmpty(RegPath))
        return;

      RegistryKey regKey = null;
      try
      {
        // The key is opened for writing and created if missing, so the first write makes the
        // per-user key.
        regKey = Registry.CurrentUser.OpenSubKey(RegPath, true);
        if (regKey == null)
          regKey = Registry.CurrentUser.CreateSubKey(RegPath);
        // Only int, string and string[] values are stored; a value of any other type is silently
        // ignored.
        if (val is int)
        {
          regKey.SetValue(keyName, val, RegistryValueKind.DWord);
        }
        else if (val is string)
        {
          regKey.SetValue(keyName, val, RegistryValueKind.String);
        }
        else if (val is string[])
        {
          regKey.SetValue(keyName, val, RegistryValueKind.MultiString);
        }
      }
      catch (Exception)
      {
      }
      finally
      {
        if (regKey != null)
          regKey.Close();
        regKey = null;
      }
    }

    /// <summary>
    /// Get value by registy key
    /// </summary>
    /// <param name="keyName">registry key name</param>
    /// <param name="defaultVal">default value</param>
    private object getRegistryValue(string keyName, object defaultVal)
    {
      if (string.IsNullOrEmpty(RegPath))
        return defaultVal;

      RegistryKey regKey = null;
      try
      {
        // Reading does not create the key; a missing key or a missing value gives the default.
        regKey = Registry.CurrentUser.OpenSubKey(RegPath, true);
        if (regKey == null)
          return defaultVal;

        object val = regKey.GetValue(keyName, defaultVal);
        if (val == null)
          return defaultVal;

        return val;
      }
      catch (Exception)
      {
      }
      finally
      {
        if (regKey != null)
          regKey.Close();
        regKey = null;
      }

      return defaultVal;
    }

    #endregion // Registry

    #region Work with Dates
    /// <summary>
    /// Convert string to date
    /// </summary>
    /// <param name="str">string value of date</param>
    private DateTime stringToDate(string str)
    {
      // Dates are stored as the 64-bit DateTime.ToBinary value written as decimal text, so the
      // stored text must parse as a long.
      return DateTime.FromBinary(Convert.ToInt64(str));
    }

    /// <summary>
    /// Convert date to string
    /// </summary>
    /// <param name="date">date value</param>
    private string dateToString(DateTime date)
    {
      return date.ToBinary().ToString();
    }

    /// <summary>
    /// Reset counters of display notify message
    /// </summary>
    private void resetCounters()
    {
      // The date must be set before the counters are zeroed, so that after a reset all three
      // counters belong to today.
      LastShownDate = DateTime.Today;
      setRegistryValue("countOnStartBuyNow", 0);
      setRegistryValue("countOnButtonBuyNow", 0);
      setRegistryValue("countNotBuyNow", 0);
    }

    #endregion //Work with Dates

    /// <summary>
    /// Gets or sets a value indicating whether the Buy Now window is to open at startup.
    /// </summary>
    public bool StartAlways
    {
      get
      {
        // The stored value must be a DWord; a value of another kind makes the int cast throw.
        return ((int)getRegistryValue("startBuyNowAlways", 0) == 1);
      }
      set
      {
        setRegistryValue("startBuyNowAlways", value ? 1 : 0);
      }
    }

    /// <summary>
    /// Gets or sets display date of Buy Now window notification.
    /// </summary>
    public DateTime LastShownDate
    {
      get
      {
        Object date = getRegistryValue("lastShownBuyNow", null);
        if (date == null)
          return DateTime.MinValue;
        // An empty stored string is treated the same as having no date at all.
        if (string.IsNullOrEmpty(date.ToString()))
          return DateTime.MinValue;
        return stringToDate(date.ToString());
      }
      set
      {
        setRegistryValue("lastShownBuyNow", dateToString(value));
      }
    }

    /// <summary>
    /// Gets or sets how many times on display date the prompt window was shown at Excel workbook open
    /// </summary>
    public int CountOnStartToday
    {
      get
      {
        // A counter saved on an earlier day reads as 0 without touching the registry; it is only
        // cleared on the next write.
        DateTime lastDate = LastShownDate;
        if (lastDate == DateTime.MinValue)
          return 0;
        if (lastDate != DateTime.Today)
          return 0;
        return (int)getRegistryValue("countOnStartBuyNow", 0);
      }
      set
      {
        // The first write on a new day clears all three counters, so values from a previous day
        // never mix with today's.
        if (LastShownDate != DateTime.Today)
          resetCounters();
        setRegistryValue("countOnStartBuyNow", value);
        // Any nonzero count of shown prompts also resets the refusal count for today.
        if (value != 0)
          CountNotShownOnButtonToday = 0;
      }
    }

    /// <summary>
    /// Gets or sets how many times on display date the prompt window was displayed at button click
    /// </summary>
    public int CountOnButtonToday
    {
      get
      {
        DateTime lastDate = LastShownDate;
        if (lastDate == DateTime.MinValue)
          return 0;
        if (lastDate != DateTime.Today)
          return 0;
        return (int)getRegistryValue("countOnButtonBuyNow", 0);
      }
      set
      {
        if (LastShownDate != DateTime.Today)
          resetCounters();
        setRegistryValue("countOnButtonBuyNow", value);
        if (value != 0)
          CountNotShownOnButtonToday = 0;
      }
    }

    /// <summary>
    /// Gets or sets how many times on display date user refused to purchase the product
    /// </summary>
    public int CountNotShownOnButtonToday
    {
      get
      {
        DateTime lastDate = LastShownDate;
        if (lastDate == DateTime.MinValue)
          return 0;
        if (lastDate != DateTime.Today)
          return 0;
        return (int)getRegistryValue("countNotBuyNow", 0);
      }
      set
      {
        if (LastShownDate != DateTime.Today)
          resetCounters();
        setRegistryValue("countNotBuyNow", value);
      }
    }
  }
}
