/*
 * Keeps one shared, file-backed record of add-in usage: a hardware ID, version and trial state,
 * and an AddinStatistic for each Addin. Loaders read the record from an XML file under the temp
 * folder, or create and save a new one, and cache it in a static instance. The static Increase
 * methods then bump counters and save after each change. GetJSON flattens the record into a JSON
 * string of at most 500 characters, and ParseJSON reads such a string back. Fabric maps Addin
 * values to file names, property names and statistic objects, and StringEnum reads StringValue
 * attributes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Management;
using System.Reflection;
using System.Xml.Serialization;
using System.Text.RegularExpressions;
using System.Runtime.InteropServices;

namespace AddIns.Templates.Statistic
{
	[ComVisibleAttribute(false)]
	public class Statistic
	{
		#region Fields

		/// <summary>
		/// XmlSerializer only persists public members, so this flag and FileName are not saved; the
		/// loaders reset FileName after reading.
		/// </summary>
		internal bool ExistsStatisticFile = true;
		public bool Activated;

		/// <summary>
		/// Checked only by the three-argument GetInstance; the other entry points ignore it.
		/// </summary>
		public static bool Enable = true;
		public static char Delimiter = '.';
		public string Version;

		internal string FileName = "UltimateSuiteStatistic2016.xml";
		private string _hardwareID = string.Empty;
		public int TrialDays;
		private SerializableDictionary<Addin, AddinStatistic> _addins = new SerializableDictionary<Addin, AddinStatistic>();

		#endregion

		private static string GetFilePath(string fileName)
		{
			// Directory.CreateDirectory does nothing if the folder already exists, so each call is
			// harmless.
			string pathTempFolder = Path.Combine(Path.GetTempPath(), @"Ixnenex\Statistic");
			Directory.CreateDirectory(pathTempFolder);

			return Path.Combine(pathTempFolder, fileName);
		}

		public void Save()
		{
			ReadWriteSerializeHelper.SaveToFile(GetFilePath(FileName), true, this);
		}

		/// <summary>
		/// Shared cache filled by GetInstance; the static Increase methods do nothing while it is
		/// null.
		/// </summary>
		private static Statistic _instance = null;

		public static Statistic GetInstance(Addin addin, string version)
		{
			return GetInstance(addin, version, false);
		}

		public static Statistic GetInstance(Addin addin, string version, bool createNewStatistic)
		{
			// Only the suite value gets an instance; any other add-in receives null.
			if (addin != Addin.UlitmateSuite)
			{
				return null;
			}

			if (Enable == false)
			{
				return null;
			}

			// With createNewStatistic set, GetFromFile deletes the existing file, so counters
			// restart from an empty record.
			if (_instance == null || createNewStatistic)
			{
				_instance = GetFromFile(addin, version, createNewStatistic);
			}
			return _instance;
		}

		/// <summary>
		/// Skips the Addin and Enable checks and passes no version, so a stored version is never
		/// updated here.
		/// </summary>
		public static Statistic GetInstance(Addin addin)
		{
			if (_instance == null)
			{
				_instance = GetFromFile(addin, string.Empty, false);
			}

			return _instance;
		}

		public static Statistic GetInstance()
		{
			return _instance;
		}

		public static void StartIncrease(Addin addin)
		{
			try
			{
				if (_instance != null)
				{
					// The indexer creates a missing entry, so the first start of an add-in adds
					// it. Exceptions are swallowed so that counting never interrupts the caller.
					_instance[addin].Start++;
					_instance.Save();
				}
			}
			catch
			{
			}
		}

		public static void Increase(Addin addin, IncreaseType increase)
		{
			try
			{
				if (_instance != null)
				{
					// StartAndFinish raises both counters and saves once.
					if (increase == IncreaseType.OnlyStart || increase == IncreaseType.StartAndFinish)
					{
						_instance[addin].Start++;
					}
					if (increase == IncreaseType.OnlyFinish || increase == IncreaseType.StartAndFinish)
					{
						_instance[addin].Finish++;
					}
					_instance.Save();
				}
			}
			catch
			{
			}
		}

		public static void FinishIncrease(Addin addin)
		{
			try
			{
				if (_instance != null)
				{
					_instance[addin].Finish++;
					_instance.Save();
				}
			}
			catch (Exception)
			{
			}
		}

		public static string GetFilePath(Addin addin)
		{
			string fileName = Fabric.GetFileName(addin);
			return GetFilePath(fileName);
		}

		/// <summary>
		/// Reads without deleting or saving. A missing file gives a record versioned with the
		/// add-in's property name plus "nost"; any failure gives an empty record versioned "exc".
		/// </summary>
		public static Statistic GetFromFileWhenDeinstall(Addin addin)
		{
			string fileName = Fabric.GetFileName(addin);

			string filePath = GetFilePath(fileName);

			Statistic statistic = null;
			try
			{
				if (File.Exists(filePath))
				{
					statistic = ReadWriteSerializeHelper.GetFromFile(filePath, typeof(Statistic)) as Statistic;
					if (fileName.Length > 0)
					{
						statistic.FileName = fileName;
					}
					if (String.IsNullOrEmpty(statistic.HardwareID))
					{
						statistic.HardwareID = CpuInfo();
					}
				}
				else
				{
					statistic = new Statistic();
					statistic.ExistsStatisticFile = false;
					statistic.HardwareID =CpuInfo();
					statistic.Version = Fabric.GetPropertyName(addin) + "nost";
					statistic.TrialDays = 0;
					statistic.Start = DateTime.Now;
				}
				return statistic;
			}
			catch (Exception)
			{
				statistic = new Statistic();
				statistic.Version = "exc";
				return statistic;
			}
		}

		/// <summary>
		/// Order: optional delete, then load the file or create a new record, then save if the
		/// record is new or its version changed.
		/// </summary>
		public static Statistic GetFromFile(Addin addin, string version, bool createNewStatistic)
		{
			string fileName = Fabric.GetFileName(addin);

			string filePath = GetFilePath(fileName);

			if (createNewStatistic && File.Exists(filePath))
			{
				try
				{
					File.Delete(filePath);
				}
				catch
				{
				}
			}

			Statistic statistic = null;
			try
			{
				if (File.Exists(filePath))
				{
					statistic = ReadWriteSerializeHelper.GetFromFile(filePath, typeof(Statistic)) as Statistic;
					if (fileName.Length > 0)
					{
						statistic.FileName = fileName;
					}
					if (String.IsNullOrEmpty(statistic.HardwareID))
					{
						statistic.HardwareID = CpuInfo();
					}
					if (!String.IsNullOrEmpty(version))
					{
						// A null stored version compares as empty; any difference replaces it and
						// saves straight away.
						if (string.Compare(statistic.Version ?? string.Empty, version, StringComparison.InvariantCulture) != 0)
						{
							// save new version
							statistic.Version = version;
							statistic.Save();
						}
					}
				}
				else
				{
					// A new record starts its day count now and is saved immediately, so the next
					// load finds the file.
					statistic = new Statistic();
					statistic.ExistsStatisticFile = false;
					statistic.Start = DateTime.Now;
					statistic.FileName = fileName;
					statistic.HardwareID = CpuInfo();

					if (version.Length > 0)
						statistic.Version = version;
					statistic.Save();
				}
				return statistic;
			}
			catch (Exception)
			{
				// Any failure, such as bad XML or I/O errors, yields a blank, unsaved record with
				// the default FileName.
				statistic = new Statistic();
				return statistic;
			}
		}

		/// <summary>
		/// Builds the ID from the first processor's WMI processorID followed by the first
		/// baseboard's SerialNumber. If the baseboard query fails, the CPU part alone is returned;
		/// if the CPU query fails, the result is "UNKNOWN".
		/// </summary>
		public static string CpuInfo()
		{
			try
			{
				String processorId = String.Empty;
				ManagementClass mc = new ManagementClass("win32_processor");
				ManagementObjectCollection moc = mc.GetInstances();
				foreach (ManagementObject mo in moc)
				{
					if (processorId == "")
					{
						//Get only the first CPU's ID
						processorId = mo.Properties["processorID"].Value.ToString();
						break;
					}
				}

				try
				{
					ManagementClass managClass = new ManagementClass("Win32_BaseBoard");
					ManagementObjectCollection managCollec = managClass.GetInstances();
					foreach (ManagementObject managObj in managCollec)
					{
						processorId += managObj.Properties["SerialNumber"].Value.ToString();
						break;
					}
				}
				catch
				{
				}

				return processorId;
			}
			catch
			{
				return "UNKNOWN";
			}
		}

		/// <summary>
		/// No try/catch here: a corrupt file throws, while a missing file gives a default instance.
		/// </summary>
		public static Statistic GetFromFile(string fileName)
		{
			Statistic statistic = ReadWriteSerializeHelper.GetFromFile(GetFilePath(fileName), typeof(Statistic)) as Statistic;
			if (fileName.Length > 0)
			{
				statistic.FileName = fileName;
			}
			return statistic;
		}

		/// <summary>
		/// Get statistic from json-string without addin list
		/// </summary>
		/// <param name="json"></param>
		/// <returns></returns>
		public static Statistic GetFromJson(string json)
		{
			// ParseJSON also adds an entry to Addins for every key other than "id" and "v".
			Statistic statistic = new Statistic();
			statistic.ParseJSON(json);
			return statistic;
		}

		public string GetJSON()
		{
			string jsonString = string.Empty;
			jsonString += "{";
			jsonString += AddinStatistic.GetJsonProperty("id", HardwareID);
			jsonString += ",";
			jsonString += AddinStatistic.GetJsonProperty("v", Version_Trial_TrialDays);
			foreach (KeyValuePair<Addin, AddinStatistic> obj in Addins)
			{
				string jsonSource = obj.Value.GetJsonStatisticInfo();
				// An entry is added only if it, its comma and the closing brace fit within 500
				// characters. The loop stops at the first entry that does not fit, even if later
				// ones are shorter.
				if (jsonString.Length + 1 + jsonSource.Length + 1 > 500)
				{
					break; // restriction of length of capbar
				}
				jsonString += ",";
				jsonString += jsonSource;
			}
			jsonString += "}";
			return jsonString;
		}

		public void ParseJSON(string json)
		{
			// The key is quoted text followed by a colon. The value is true, false, or a run of
			// letters, digits and + - , | _ . $, so other characters end the value.
			Regex rgx = new Regex(@"(?:\""|\')(?<key>[^""]*)(?:\""|\')(?=:)(?:\:\s*)(?:\""|\')?(?<value>true|false|[0-9a-zA-Z\+\-\,\|_\.\$]*)");

			foreach (Match match in rgx.Matches(json))
			{
				string property = match.Groups["key"].Value;
				string value = match.Groups["value"].Value;

				switch (property)
				{
					case "id":
						HardwareID = value;
						break;
					case "v":
						SetVersionTrialTrialDays(value);
						break;
					default:
						// Keys other than id and v must equal an Addin member name; Enum.Parse
						// throws otherwise, and the exception leaves this method, ending the
						// parse.
						Addin addin = (Addin)Enum.Parse(typeof(Addin), property);
						AddinStatistic addinStatistic = Fabric.Get(addin);
						addinStatistic.ParseJsonStatisticInfo(value);
						// Replaces any existing entry for that add-in.
						Addins[addin] = addinStatistic;
						break;
				}
			}
		}

		public DateTime Start { get; set; }

		public int CountDays
		{
			get
			{
				// Whole days since Start; Math.Abs keeps a Start in the future from giving a
				// negative count.
				return Math.Abs((DateTime.Now - Start).Days);
			}
		}

		public string HardwareID
		{
			get
			{
				return _hardwareID;
			}
			set
			{
				_hardwareID = value;
			}
		}

		public void SetVersionTrialTrialDays(string value)
		{
			try
			{
				//2014.6.TrL:29.285
				string[] items = value.Split(Delimiter);

				// Seven parts, e.g. "1.2.3.4.5.r:30.10", give Version "12345", Activated true,
				// TrialDays 30 and Start ten days ago.
				if (items.Length == 7)
				{
					Version = items[0] + items[1] + items[2] + items[3] + items[4];

					string[] trialStates = items[5].Split(':');
					Activated = trialStates[0] == "r";
					TrialDays = Convert.ToInt32(trialStates[1]);
					Start = DateTime.Now.AddDays(-Convert.ToInt32(items[6]));
				}
				else
				{
					// Any other shape reads the version, an "r" activation flag and an Int16 trial
					// count from the first three parts.
					Version = items[0];
					Activated = items[1] == "r";
					TrialDays = Convert.ToInt16(items[2]);
				}

			}
			catch
			{
				// On a parse failure the raw value becomes Version; fields assigned before the
				// failure keep their new values.
				Version = value;
			}
		}

		public string Version_Trial_TrialDays
		{
			get
			{
				// For example, Version "2016", activated, 30 trial days and 5 elapsed days give
				// "2016.r:30.5".
				return string.Format("{1}{0}{2}:{3}{0}{4}", Delimiter, Version, Activated ? "r" : "t", TrialDays, CountDays);
			}
		}

		public SerializableDictionary<Addin, AddinStatistic> Addins
		{
			get
			{
				return _addins;
			}
			set
			{
				_addins = value;
			}
		}

		public AddinStatistic this[Addin index]
		{
			get
			{
				// Reading a missing add-in inserts a new entry, so a plain lookup grows the
				// dictionary, and the entry is saved on the next Save.
				if (!_addins.ContainsKey(index))
				{
					_addins.Add(index, Fabric.Get(index));
				}
				return _addins[index];
			}
			set
			{
				if (!_addins.ContainsKey(index))
				{
					_addins.Add(index, value);
				}
				else
				{
					_addins[index] = value;
				}
			}
		}
	}

	#region Fabric

	[ComVisibleAttribute(false)]
	public static class Fabric
	{
		/// <summary>
		/// Both branches return a plain AddinStatistic, so every add-in, whichever it is, gets the
		/// base class.
		/// </summary>
		public static AddinStatistic Get(Addin addin)
		{
			switch (addin)
			{
				case Addin.MergeTableWizard:
					return new AddinStatistic(addin);
				default:
					return new AddinStatistic(addin);
			}
		}

		public static string GetFileName(Addin addin)
		{
			try
			{
				// Reads the static field of StatisticFileNames named after the enum member. A
				// missing field makes fi null, and the resulting exception is rethrown as
				// ArgumentOutOfRangeException.
				FieldInfo fi = typeof(StatisticFileNames).GetField(addin.ToString());
				return (string)fi.GetValue(null);
			}
			catch (Exception)
			{
				throw new ArgumentOutOfRangeException("GetFileName.addin ", addin, null);
			}
		}

		public static Addin GetAddin(string propertyName)
		{
			// Codes are matched after trimming. Both "vlw" and "cmp" map to VLookupWizard, and an
			// unknown code throws.
			switch (propertyName.Trim())
			{
				case "us": return Addin.UlitmateSuite;
				case "mtw": return Addin.MergeTableWizard;
				case "dre1": return Addin.DuplicateRemover;
				case "dre2": return Addin.DedupeTable;
				case "dre3": return Addin.CompareTwoTable;
				case "cww1": return Addin.CombineWorksheets;
				case "cww2": return Addin.CopySeveralSheets;
				case "cww3": return Addin.ConsolidateWorksheets;
				case "crw": return Addin.CombineRowsWizard;
				case "cln1": return Addin.TrimSpaces;
				case "cln2": return Addin.RemoveCharacters;
				case "cln3": return Addin.ChangeCase;
				case "cln4": return Addin.ConvertText;
				case "cln5": return Addin.ClearFormatting;
				case "cln6": return Addin.AddText;
				case "cln7": return Addin.SplitText;
				case "cln8": return Addin.ExtractText;
				case "rnd1": return Addin.RandomGenerator;
				case "rnd2": return Addin.Shuffle;
				case "rnd3": return Addin.SelectRandomly;
				case "mcw": return Addin.MergeCells;
				case "qt1": return Addin.QuickTools;
				case "qt2": return Addin.ColumnsManager;
				case "rns": return Addin.RandomSorter;
				case "aefr": return Addin.FindReplace;
				case "fdd": return Addin.FuzzyDuplicateFinder;
				case "spn": return Addin.SplitNames;
				case "spt": return Addin.SplitTableWizard;
				case "fbc": return Addin.FillBlankCells;
				case "fbl": return Addin.FindBrokenLinks;
				case "ssc1": return Addin.SelectSpecialCells;
				case "ssc2": return Addin.SelectSpecialCellsByValue;
				case "ssc3": return Addin.SelectSpecialCellsByValueColor;
				case "cm": return Addin.CommentsManager;
				case "wbm": return Addin.WorkbookManager;
				case "cc": return Addin.CreateCards;
				case "upt": return Addin.UnpivotTable;
				case "clr1": return Addin.CountSumOneColor;
				case "clr2": return Addin.CountSumAllColor;
				case "transp": return Addin.TransposeRange;
				case "flip": return Addin.FlipRange;
				case "swap": return Addin.SwapRanges;
				case "wtm":	return Addin.Watermark;
				case "tbl": return Addin.TableContent;
				case "dtcalc": return Addin.DateTimeCalculator;
				case "vlw":	return Addin.VLookupWizard;
				case "cmp":	return Addin.VLookupWizard;
				default:
					throw new ArgumentOutOfRangeException("propertyName", propertyName, null);
			}
		}

		public static string GetPropertyName(Addin addin)
		{
			try
			{
				// Same reflection lookup as GetFileName, against PropertyNames.
				FieldInfo fi = typeof(PropertyNames).GetField(addin.ToString());
				return (string)fi.GetValue(null);
			}
			catch (Exception)
			{
				throw new ArgumentOutOfRangeException("GetPropertyName.Addin", addin, null);
			}
		}

	}

	#endregion

	#region StringEnum

	/// <summary>
	/// Attribute that attaches a display string to an enum member; StringEnum.GetStringValue reads
	/// it.
	/// </summary>
	[ComVisibleAttribute(false)]
	public class StringValue : System.Attribute
	{
		private readonly string _value;

		public StringValue(string value)
		{
			_value = value;
		}

		public string Value
		{
			get { return _value; }
		}
	}

	[ComVisibleAttribute(false)]
	public static class StringEnum
	{
		public static string GetStringValue(Enum value)
		{
			string output = null;
			Type type = value.GetType();
			FieldInfo fi = type.GetField(value.ToString());
			// Returns the first StringValue found, or null when the member has none.
			StringValue[] attrs =	fi.GetCustomAttributes(typeof(StringValue),false) as StringValue[];
			if (attrs.Length > 0)
			{
				output = attrs[0].Value;
			}
			return output;
		}
	}
	#endregion
}
