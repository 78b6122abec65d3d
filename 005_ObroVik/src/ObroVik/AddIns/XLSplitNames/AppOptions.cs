/*
 * Holds the name-splitting settings: which name parts to produce and whether to add a status
 * column. Both are stored in the registry under AddinManager.OptionsKey. It also holds four word
 * lists rebuilt from the delimited strings in Consts. The constructor creates the lists and then
 * calls Load, which overwrites the two stored settings; Save writes only those two settings back.
 */
using System;
using System.Collections.Generic;

namespace ObroVik.AddIns.XLSplitNames
{
    [System.Runtime.InteropServices.ComVisible(false)]
    internal class AppOptions
    {
        public AppOptions()
        {
            this.NameParts = NamePartValues.FirstName | NamePartValues.LastName;

            this.InsertStatusColumn = true;

            // The lists must exist before Load runs, because Load clears and refills them in
            // place.
            Prefixes = new List<string>();
            Suffixes = new List<string>();
            LastNamePrefixes = new List<string>();
            LastNamePrefixesExceptions = new List<string>();
            Load();
        }

        public NamePartValues NameParts;

        /// <summary>
        /// Counts enum members other than None whose bits all lie in NameParts; for FirstName |
        /// LastName those two members match, giving 2 when no other member's bits fit inside them.
        /// </summary>
        public int NamePartsCount
        {
            get
            {
                int count = 0;
                NamePartValues npv = NamePartValues.None;
                foreach (object itm in Enum.GetValues(typeof(NamePartValues)))
                {
                    npv = (NamePartValues)(int)itm;
                    if (npv != NamePartValues.None && (npv & NameParts) == npv)
                        count++;
                }
                return count;
            }
        }

        public bool InsertStatusColumn { get; set; }

        /// <summary>
        /// Neither Load nor Save touches this, so it starts false on every new instance.
        /// </summary>
        public bool ColumnHasHeader { get; set; }

        public List<string> Prefixes;
        public List<string> Suffixes;
        public List<string> LastNamePrefixes;
        public List<string> LastNamePrefixesExceptions;

        /// <summary>
        /// After this, Load throws NullReferenceException, because it calls Clear on the lists.
        /// </summary>
        public void Dispose()
        {
            Prefixes = null;
            Suffixes = null;
            LastNamePrefixes = null;
            LastNamePrefixesExceptions = null;
        }

        public void Load()
        {
            this.InsertStatusColumn = Common.adxRegSettings.RegGetBoolValue(AddinManager.OptionsKey, "InsertStatusColumn", true);
            // Any stored integer is cast straight to the enum, including bits that no member
            // defines.
            this.NameParts                   = (NamePartValues)Common.adxRegSettings.RegGetIntValue(AddinManager.OptionsKey, "ResultNameParts", (int)Defaults.NameParts);
            
            string[] separators = new string[] { Consts.LIST_DELIMITER };

            // Clearing first keeps a repeated Load from appending a second copy of every word.
            this.Prefixes.Clear();
            this.Prefixes.AddRange(Consts.NAME_PREFIX_DELIMITEDLIST.Split(separators, StringSplitOptions.RemoveEmptyEntries));

            this.Suffixes.Clear();
            this.Suffixes.AddRange(Consts.NAME_SUFFIX_DELIMITEDLIST.Split(separators, StringSplitOptions.RemoveEmptyEntries));

            this.LastNamePrefixes.Clear();
            this.LastNamePrefixes.AddRange(Consts.LASTNAME_PREFIX_DELIMITEDLIST.Split(separators, StringSplitOptions.RemoveEmptyEntries));

            this.LastNamePrefixesExceptions.Clear();
            this.LastNamePrefixesExceptions.AddRange(Consts.LASTNAME_PREFIX_EXCEPTIONS.Split(separators, StringSplitOptions.RemoveEmptyEntries));
        }

        public void Save()
        {
            Common.adxRegSettings.RegSetBoolValue(AddinManager.OptionsKey, "InsertStatusColumn", this.InsertStatusColumn);
            Common.adxRegSettings.RegSetIntValue(AddinManager.OptionsKey, "ResultNameParts", (int)this.NameParts);
        }


        private static class Defaults
        {
            public const bool               InsertStatusColumn = true;
            public const NamePartValues     NameParts = NamePartValues.FirstName | NamePartValues.LastName;
        }
    }
}
