/*
 * Keeps one lazily created, process-wide list of AdxThreadInfo records matched by their
 * properties. Add stores a field-by-field copy of the record it is given. GetThreadInfo returns
 * the first stored copy whose Properties equal the requested ones, which for
 * AdxThreadInfoProperties means the same InterfaceType. Clear removes a stored record, and lookups
 * return null until the first Add.
 */
using System;
using System.Collections.Generic;
using System.Resources;
using System.Runtime.InteropServices;

namespace ObroVik.AddIns.Common
{
  [ComVisible(false)]
  public static class AdxThreadInfoCache
  {
    private static List<AdxThreadInfo> items;

    public static AdxThreadInfo GetThreadInfo(AdxThreadInfoProperties properties)
    {
      if (items == null)
        return null;
      foreach (AdxThreadInfo adxThreadInfo in items)
      {
        if (adxThreadInfo.Properties.Equals(properties))
          return adxThreadInfo;
      }
      return null;
    }

    public static void Add(AdxThreadInfo info)
    {
      if (items == null)
        items = new List<AdxThreadInfo>();
      AdxThreadInfo adxThreadInfo = new AdxThreadInfo();
      adxThreadInfo.Properties = info.Properties;
      adxThreadInfo.ActivatedVersion = info.ActivatedVersion;
      adxThreadInfo.RegisteredVersion = info.RegisteredVersion;
      adxThreadInfo.TrialDays = info.TrialDays;
      adxThreadInfo.InfRec = info.InfRec;
      adxThreadInfo.DataPtr = info.DataPtr;
      // An entry equal to the copy is removed and the copy is appended, so the entry is replaced
      // and moved to the end rather than duplicated.
      if (items.Contains(adxThreadInfo))
      {
        items.Remove(adxThreadInfo);
        items.Add(adxThreadInfo);
      }
      else
        items.Add(adxThreadInfo);
    }

    public static void Clear(AdxThreadInfo info)
    {
      if (items == null || !items.Contains(info))
        return;
      items.Remove(info);
    }
  }
}
