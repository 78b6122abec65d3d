/*
 * Holds the add-in's settings: which name parts to output, plus the prefix, suffix and
 * surname-particle word lists. The constructor sets defaults and calls Load. Load overrides two
 * settings from a per-user registry key when it exists and always refills the word lists from
 * built-in text. Save writes back only those two settings.
 */
using System.Collections.Generic;
using Win32RegistryKey = Microsoft.Win32.RegistryKey;
using Registry = Microsoft.Win32.Registry;
using RegistryKeyPermissionCheck = Microsoft.Win32.RegistryKeyPermissionCheck;
using RegistryValueKind = Microsoft.Win32.RegistryValueKind;
using System;

namespace XLSplitNames
{
	public class AppOptions
	{
		private static class Defaults
		{
			public const Boolean InsertStatusColumn = true;
			public const NamePartValues NameParts = NamePartValues.FirstName | NamePartValues.LastName;
		}

		public NamePartValues NameParts;
		public readonly List<String> Prefixes;
		public readonly List<String> Suffixes;
		public readonly List<String> LastNamePrefixes;

		/// <summary>
		/// Counts enum members other than None whose bits are all set in NameParts. None is skipped
		/// because zero passes that test for any value. ProcessData uses the same test, so the two
		/// counts agree.
		/// </summary>
		public Int32 NamePartsCount
		{
			get
			{
				Int32 retVal = 0;
				NamePartValues nameOption = NamePartValues.None;
				foreach (Int32 vNamePartOption in Enum.GetValues(typeof(NamePartValues)))
				{
					nameOption = (NamePartValues)vNamePartOption;
					if (nameOption == NamePartValues.None)
					{
						continue;
					}
					if ((nameOption & this.NameParts) == nameOption)
					{
						retVal += 1;
					}
				}
				return retVal;
			}
		}

		public Boolean InsertStatusColumn { get; set; }

		#region ApplicationKeys
		/// <summary>
		/// Settings live under HKEY_CURRENT_USER, so each Windows user has their own.
		/// </summary>
		public static readonly Win32RegistryKey RootKey = Registry.CurrentUser;
		#endregion ApplicationKeys

		#region Ctor

		public AppOptions()
		{
			this.NameParts = NamePartValues.FirstName | NamePartValues.LastName;
			this.InsertStatusColumn = true;

			this.Prefixes = new List<string>();
			this.Suffixes = new List<string>();
			this.LastNamePrefixes = new List<string>();

			Load();
		}

		#endregion Ctor

		#region public methods

		public void Load()
		{
			Win32RegistryKey rkKey = null;
			try
			{
				rkKey = RootKey.OpenSubKey("Software\\ObroVik\\Split Names for Excel\\Options", false);
				// A missing key leaves the constructor defaults in place; a missing value falls
				// back to Defaults.
				if (rkKey != null)
				{
					this.InsertStatusColumn = Convert.ToBoolean(rkKey.GetValue("InsertStatusColumn", Defaults.InsertStatusColumn));
					this.NameParts = (NamePartValues)((Int32)rkKey.GetValue("ResultNameParts", Defaults.NameParts));
				}
			}
			finally
			{
				if (rkKey != null)
				{
					rkKey.Close();
				}
			}

			// Splitting on "| " with empty entries removed turns "Mr| Mr.| Sir" into "Mr", "Mr."
			// and "Sir". Multiword entries such as "Lt. Col." keep their inner space.
			var separators = new String[] { "| " };

			// Each list is cleared first, so calling Load again does not duplicate entries.
			this.Prefixes.Clear();
			this.Prefixes.AddRange(@"Mr| Mr.| Sir| Sr| Master| Mrs| Mrs.| Ms| Ms.| Miss| Mme| Sra| Srta| The| Dr| Dr.| Doctor| Hon| Hon.| Honorable| Honourable| Atty| Atty.| Prof| Prof.| Professor| Sen| Sen.| Rep| Rep.| Pres.| Supt.| Gov.| Amb.| Treas.| Sec.| Pte| Pvt| Pvt.| Pfc.| Cpl| Cpl.| Spec.| Sgt.| Ens.| Ensign| Adm.| Maj.| MAJ| LCDR| Capt.| CAPT| CPT| LT| Cmdr.| Cdr.| Lt.| Lt. Col.| LTC| Col.| COL| Brig. Gen.| BG| Maj. Gen.| MG| Lt. Gen.| LTG| Gen.| GEN| Bish.| Br| Br.| Ch.| Chapln| Fr| Fr.| Rabbi| Rev| Revs| Sr| Sr.| Mgr| Msgr| Mons.".Split(separators, StringSplitOptions.RemoveEmptyEntries));
			this.Suffixes.Clear();
			this.Suffixes.AddRange(@"Junior| Jun| Jun.| Jnr| Jnr.| Jr| Jr.| Senior| Snr| Snr.| Sr| Sr.| Esq| Esq.| MD| M.D.| PhD| Ph.D.| DPhil| D.Phil.| LLD| LL.D.| II| 2nd| III| 3rd| IV| 4th| 5th| VI| 6th| Ret| Ret.| USA| USAF| USMC| USN| USCG"
				.Split(separators, StringSplitOptions.RemoveEmptyEntries));
			this.LastNamePrefixes.Clear();
			this.LastNamePrefixes.AddRange(@"am| aus| d'| da| dal| de| del| della| der| des| di| do| dos| du| el| la| las| le| les| li| lo| los| Mac| Mag| Mc| Mhic| Mhig| Maol| Mael| Mug| O'| van| vel| ver| vom| von| zu| zum| zur"
				.Split(separators, StringSplitOptions.RemoveEmptyEntries));
		}

		public void Save()
		{
			Win32RegistryKey rkKey = null;
			try
			{
				// CreateSubKey opens the key, or creates it if missing, with write access.
				rkKey = RootKey.CreateSubKey("Software\\ObroVik\\Split Names for Excel\\Options", RegistryKeyPermissionCheck.ReadWriteSubTree);
				if (rkKey != null)
				{
					// Both values are written as DWORDs, the form Load reads back through
					// Convert.ToBoolean and an Int32 cast. The word lists are not saved.
					rkKey.SetValue("InsertStatusColumn", this.InsertStatusColumn, RegistryValueKind.DWord);
					rkKey.SetValue("ResultNameParts", (Int32)this.NameParts, RegistryValueKind.DWord);
				}
			}
			finally
			{
				if (rkKey != null)
				{
					rkKey.Close();
				}
			}
		}

		#endregion public methods
	}
}
