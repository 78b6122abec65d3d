/*
 * Gathers fixed values for the name-splitting add-in: day counts, and word lists that
 * AppOptions.Load splits into its Prefixes, Suffixes, LastNamePrefixes and
 * LastNamePrefixesExceptions lists. It also holds column header text for each name part, a
 * registry path, an unsupported-version message and a factory for thread information. Each word
 * list is a single const string joined with LIST_DELIMITER, so it is fixed at compile time, and
 * changing an entry means editing the string itself. The properties and the factory method build a
 * new value on each call rather than caching one.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Resources;

namespace ObroVik.AddIns.XLSplitNames
{
    /// <summary>
    /// Keeps this class out of any COM type library exported from the assembly.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    static class Consts
    {
        /// <summary>
        /// Day counts for the trial period, kept as const fields: the compiler copies each number
        /// into every place that reads it, so code using them has to be rebuilt after a change.
        /// </summary>
        public const int    TRIAL_MIN_DAYS_LEFT             = 1;
        public const int    TRIAL_WARNING_DAYS_LEFT         = 5;
        public const int    TRIAL_NAGSCREEN_DAYS_PASSED     = 5;
        public const int    TRIAL_MAX_DAYS                  = 15;
        public const string DEBUG_WINDOW_CAPTION            = "";
        /// <summary>
        /// A pipe followed by a space. Because the separator is two characters, entries that
        /// contain spaces survive splitting whole: "Lt. Col.| LTC" splits into "Lt. Col." and
        /// "LTC". An entry containing "| " itself would be cut in two, and a plain pipe without the
        /// following space would not split at all.
        /// </summary>
        public const string LIST_DELIMITER                  = "| ";

        /// <summary>
        /// Titles that can come before a given name. Variants with and without a trailing period,
        /// and in different capitalizations such as Maj. and MAJ, are listed as separate entries.
        /// Sr appears twice here and, along with Sr., also in the suffix list. Since
        /// AppOptions.Load adds every split piece, Prefixes keeps both copies, and the same word
        /// ends up in both Prefixes and Suffixes. Some entries, such as Brig. Gen. and Lt. Col.,
        /// hold a space inside a single entry.
        /// </summary>
        public const string NAME_PREFIX_DELIMITEDLIST       = "Mr" + Consts.LIST_DELIMITER + "Mr." + Consts.LIST_DELIMITER +
                                                       "Sir" + Consts.LIST_DELIMITER + "Sr" + Consts.LIST_DELIMITER +
                                                       "Master" + Consts.LIST_DELIMITER + "Mrs" + Consts.LIST_DELIMITER +
                                                       "Mrs." + Consts.LIST_DELIMITER + "Ms" + Consts.LIST_DELIMITER +
                                                       "Ms." + Consts.LIST_DELIMITER + "Miss" + Consts.LIST_DELIMITER +
                                                       "Mme" + Consts.LIST_DELIMITER + "Sra" + Consts.LIST_DELIMITER +
                                                       "Srta" + Consts.LIST_DELIMITER + "The" + Consts.LIST_DELIMITER +
                                                       "Dr" + Consts.LIST_DELIMITER + "Dr." + Consts.LIST_DELIMITER +
                                                       "Doctor" + Consts.LIST_DELIMITER + "Hon" + Consts.LIST_DELIMITER +
                                                       "Hon." + Consts.LIST_DELIMITER + "Honorable" + Consts.LIST_DELIMITER +
                                                       "Honourable" + Consts.LIST_DELIMITER + "Atty" + Consts.LIST_DELIMITER +
                                                       "Atty." + Consts.LIST_DELIMITER + "Prof" + Consts.LIST_DELIMITER +
                                                       "Prof." + Consts.LIST_DELIMITER + "Professor" + Consts.LIST_DELIMITER +
                                                       "Sen" + Consts.LIST_DELIMITER + "Sen." + Consts.LIST_DELIMITER +
                                                       "Rep" + Consts.LIST_DELIMITER + "Rep." + Consts.LIST_DELIMITER +
                                                       "Pres." + Consts.LIST_DELIMITER + "Supt." + Consts.LIST_DELIMITER +
                                                       "Gov." + Consts.LIST_DELIMITER + "Amb." + Consts.LIST_DELIMITER +
                                                       "Treas." + Consts.LIST_DELIMITER + "Sec." + Consts.LIST_DELIMITER +
                                                       "Pte" + Consts.LIST_DELIMITER + "Pvt" + Consts.LIST_DELIMITER +
                                                       "Pvt." + Consts.LIST_DELIMITER + "Pfc." + Consts.LIST_DELIMITER +
                                                       "Cpl" + Consts.LIST_DELIMITER + "Cpl." + Consts.LIST_DELIMITER +
                                                       "Spec." + Consts.LIST_DELIMITER + "Sgt." + Consts.LIST_DELIMITER +
                                                       "Ens." + Consts.LIST_DELIMITER + "Ensign" + Consts.LIST_DELIMITER +
                                                       "Adm." + Consts.LIST_DELIMITER + "Maj." + Consts.LIST_DELIMITER +
                                                       "MAJ" + Consts.LIST_DELIMITER + "LCDR" + Consts.LIST_DELIMITER +
                                                       "Capt." + Consts.LIST_DELIMITER + "CAPT" + Consts.LIST_DELIMITER +
                                                       "CPT" + Consts.LIST_DELIMITER + "LT" + Consts.LIST_DELIMITER +
                                                       "Cmdr." + Consts.LIST_DELIMITER + "Cdr." + Consts.LIST_DELIMITER +
                                                       "Lt." + Consts.LIST_DELIMITER + "Lt. Col." + Consts.LIST_DELIMITER +
                                                       "LTC" + Consts.LIST_DELIMITER + "Col." + Consts.LIST_DELIMITER +
                                                       "COL" + Consts.LIST_DELIMITER + "Brig. Gen." + Consts.LIST_DELIMITER +
                                                       "BG" + Consts.LIST_DELIMITER + "Maj. Gen." + Consts.LIST_DELIMITER +
                                                       "MG" + Consts.LIST_DELIMITER + "Lt. Gen." + Consts.LIST_DELIMITER +
                                                       "LTG" + Consts.LIST_DELIMITER + "Gen." + Consts.LIST_DELIMITER +
                                                       "GEN" + Consts.LIST_DELIMITER + "Bish." + Consts.LIST_DELIMITER +
                                                       "Br" + Consts.LIST_DELIMITER + "Br." + Consts.LIST_DELIMITER +
                                                       "Ch." + Consts.LIST_DELIMITER + "Chapln" + Consts.LIST_DELIMITER +
                                                       "Fr" + Consts.LIST_DELIMITER + "Fr." + Consts.LIST_DELIMITER +
                                                       "Rabbi" + Consts.LIST_DELIMITER + "Rev" + Consts.LIST_DELIMITER +
                                                       "Revs" + Consts.LIST_DELIMITER + "Sr" + Consts.LIST_DELIMITER +
                                                       "Sr." + Consts.LIST_DELIMITER + "Mgr" + Consts.LIST_DELIMITER +
                                                       "Msgr" + Consts.LIST_DELIMITER + "Mons." + Consts.LIST_DELIMITER +
                                                       "Lord" + Consts.LIST_DELIMITER + "HRM" + Consts.LIST_DELIMITER +
                                                       "W." + Consts.LIST_DELIMITER + "Father" + Consts.LIST_DELIMITER +
                                                       "Officer" + Consts.LIST_DELIMITER + "Agent" + Consts.LIST_DELIMITER +
                                                       "Judge";

        /// <summary>
        /// Words that can follow a name: generational markers both as Roman numerals and as
        /// ordinals (II and 2nd), degrees and professional letters in dotted and undotted forms,
        /// and service branch abbreviations. The final entry has no delimiter after it, so
        /// splitting yields no empty trailing piece even without RemoveEmptyEntries.
        /// </summary>
        public const string NAME_SUFFIX_DELIMITEDLIST       = "Junior" + Consts.LIST_DELIMITER + "Jun" + Consts.LIST_DELIMITER +
                                                       "Jun." + Consts.LIST_DELIMITER + "Jnr" + Consts.LIST_DELIMITER +
                                                       "Jnr." + Consts.LIST_DELIMITER + "Jr" + Consts.LIST_DELIMITER +
                                                       "Jr." + Consts.LIST_DELIMITER + "Senior" + Consts.LIST_DELIMITER +
                                                       "Snr" + Consts.LIST_DELIMITER + "Snr." + Consts.LIST_DELIMITER +
                                                       "Sr" + Consts.LIST_DELIMITER + "Sr." + Consts.LIST_DELIMITER +
                                                       "Esq" + Consts.LIST_DELIMITER + "Esq." + Consts.LIST_DELIMITER +
                                                       "MD" + Consts.LIST_DELIMITER + "M.D." + Consts.LIST_DELIMITER +
                                                       "PhD" + Consts.LIST_DELIMITER + "Ph.D." + Consts.LIST_DELIMITER +
                                                       "Ph.D" + Consts.LIST_DELIMITER + "DPhil" + Consts.LIST_DELIMITER +
                                                       "D.Phil." + Consts.LIST_DELIMITER + "LLD" + Consts.LIST_DELIMITER +
                                                       "LL.D." + Consts.LIST_DELIMITER + "II" + Consts.LIST_DELIMITER +
                                                       "2nd" + Consts.LIST_DELIMITER + "III" + Consts.LIST_DELIMITER +
                                                       "3rd" + Consts.LIST_DELIMITER + "IV" + Consts.LIST_DELIMITER +
                                                       "4th" + Consts.LIST_DELIMITER + "5th" + Consts.LIST_DELIMITER +
                                                       "VI" + Consts.LIST_DELIMITER + "6th" + Consts.LIST_DELIMITER +
                                                       "Ret" + Consts.LIST_DELIMITER + "Ret." + Consts.LIST_DELIMITER +
                                                       "USA" + Consts.LIST_DELIMITER + "USAF" + Consts.LIST_DELIMITER +
                                                       "USMC" + Consts.LIST_DELIMITER + "USN" + Consts.LIST_DELIMITER +
                                                       "USCG" + Consts.LIST_DELIMITER + "CPA" + Consts.LIST_DELIMITER +
                                                       "D.O." + Consts.LIST_DELIMITER + "R.Ph." + Consts.LIST_DELIMITER +
                                                       "P.E." + Consts.LIST_DELIMITER + "J.D." + Consts.LIST_DELIMITER +
                                                       "M.S." + Consts.LIST_DELIMITER + "M.A." + Consts.LIST_DELIMITER +
                                                       "PhD." + Consts.LIST_DELIMITER + "MD." + Consts.LIST_DELIMITER +
                                                       "POTUS";

        /// <summary>
        /// Particles that begin a family name. Most are lowercase, while Mac, Mc, Mhic, Mhig, Maol,
        /// Mael, Mag, Mug and O' are capitalized. The entries d' and O' keep their trailing
        /// apostrophe as part of the entry.
        /// </summary>
        public const string LASTNAME_PREFIX_DELIMITEDLIST   = "am" + Consts.LIST_DELIMITER + "aus" + Consts.LIST_DELIMITER +
                                                       "d'" + Consts.LIST_DELIMITER + "da" + Consts.LIST_DELIMITER +
                                                       "dal" + Consts.LIST_DELIMITER + "de" + Consts.LIST_DELIMITER +
                                                       "del" + Consts.LIST_DELIMITER + "della" + Consts.LIST_DELIMITER +
                                                       "der" + Consts.LIST_DELIMITER + "des" + Consts.LIST_DELIMITER +
                                                       "di" + Consts.LIST_DELIMITER + "do" + Consts.LIST_DELIMITER +
                                                       "dos" + Consts.LIST_DELIMITER + "du" + Consts.LIST_DELIMITER +
                                                       "el" + Consts.LIST_DELIMITER + "la" + Consts.LIST_DELIMITER +
                                                       "las" + Consts.LIST_DELIMITER + "le" + Consts.LIST_DELIMITER +
                                                       "les" + Consts.LIST_DELIMITER + "li" + Consts.LIST_DELIMITER +
                                                       "lo" + Consts.LIST_DELIMITER + "los" + Consts.LIST_DELIMITER +
                                                       "Mac" + Consts.LIST_DELIMITER + "Mag" + Consts.LIST_DELIMITER +
                                                       "Mc" + Consts.LIST_DELIMITER + "Mhic" + Consts.LIST_DELIMITER +
                                                       "Mhig" + Consts.LIST_DELIMITER + "Maol" + Consts.LIST_DELIMITER +
                                                       "Mael" + Consts.LIST_DELIMITER + "Mug" + Consts.LIST_DELIMITER +
                                                       "O'" + Consts.LIST_DELIMITER + "van" + Consts.LIST_DELIMITER +
                                                       "vel" + Consts.LIST_DELIMITER + "ver" + Consts.LIST_DELIMITER +
                                                       "vom" + Consts.LIST_DELIMITER + "von" + Consts.LIST_DELIMITER +
                                                       "zu" + Consts.LIST_DELIMITER + "zum" + Consts.LIST_DELIMITER +
                                                       "zur";
        
        /// <summary>
        /// A single entry with no delimiter, so the split in AppOptions.Load yields the one-item
        /// list {"Les"}; the particle list above holds les in lowercase.
        /// </summary>
        public const string LASTNAME_PREFIX_EXCEPTIONS      = "Les";

        /// <summary>
        /// Header text per name part. Any value other than these five keys, including None or a
        /// combination such as FirstName | LastName, makes the indexer throw KeyNotFoundException;
        /// TryGetValue avoids that. The field is readonly, but the dictionary itself can still be
        /// changed by code in the assembly.
        /// </summary>
        public static readonly Dictionary<NamePartValues, string> arrNamePartsTableHeader = new Dictionary<NamePartValues, string>() { { NamePartValues.Prefix, "Salutation / Title" }, 
            { NamePartValues.FirstName, "First name" }, { NamePartValues.MiddleName, "Middle name" }, { NamePartValues.LastName, "Last name" }, { NamePartValues.Suffix, "Suffix" } };

        /// <summary>
        /// Built anew on every read from the localized product name, giving a four-segment path
        /// that ends in the product name and Options; each doubled backslash in the literal is one
        /// backslash at run time. Because the name comes from localized resources, a different UI
        /// culture could yield a different path.
        /// </summary>
        public static string OptionsKey
        {
            get
            {
                return "Software\\Ixnenex\\" + Localization.strings.ProductName + "\\Options";
            }
        }

        /// <summary>
        /// The unsupported-version message, naming the product and this add-in's version.
        /// </summary>
        public static string msgNotSupportedVersion
        {
            // Reads the version from the running assembly's metadata each time, formatted by
            // Version.ToString as dot-separated numbers.
            get
            {
                return Common.adxOfficeUtils.GetNotSupportedVersionMessage(Localization.strings.ProductName,
                    Assembly.GetExecutingAssembly().GetName().Version.ToString());
            }
        }

        /// <summary>
        /// Returns a new AdxThreadInfoProperties on every call, so callers never share one
        /// instance. Init fills it before it is returned, receiving the XSNThreadClass type, the
        /// localized resource manager, null as the third argument, the executing assembly, the
        /// split_names_all_16_64 image resource and this add-in's buy-now code.
        /// </summary>
        public static Common.AdxThreadInfoProperties GetThreadInfoProperties()
        {
            Common.AdxThreadInfoProperties threadInfo = new Common.AdxThreadInfoProperties(); 

            threadInfo.Init(typeof(AdxXSNLoader.XSNThreadClass), 
                            Localization.strings.ResourceManager, 
                            null, 
                            Assembly.GetExecutingAssembly(),
                            ObroVik.AddIns.XLSplitNames.AddinImages.split_names_all_16_64, 
                            XL.IxnenexAddinBuyNowUrlCode.XlSplitNames);

            return threadInfo;
        }
    }
}
