/*
 * Holds one add-in's usage counters: how many times it was started and finished, plus an exception
 * count. GetStatisticInfo packs the counters into a dot-separated string, and GetJsonStatisticInfo
 * wraps that string as a "name":"info" JSON pair. Derived classes add step counters by overriding
 * GetStatisticInfo and ParseJsonStatisticInfo. The XmlInclude attributes let XmlSerializer write
 * and read those subclasses wherever an AddinStatistic is declared.
 */
using System;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace AddIns.Templates.Statistic
{
	[XmlInclude(typeof(MergeTableStatistic))]
	[XmlInclude(typeof(ConsolidateWorksheets))]
	[Serializable()]
	[ComVisibleAttribute(false)]
	public class AddinStatistic
	{
		/// <summary>
		/// Separator placed between counters in GetStatisticInfo and its overrides, and used to
		/// split them again when parsing.
		/// </summary>
		public static char Delimiter = '.';
		private string _name = string.Empty;

		public AddinStatistic()
		{
		}

		public AddinStatistic(Addin addin)
		{
			Addin = addin;
			// start statistic
			Start = 0;
			Finish = 0;
			Name = StringEnum.GetStringValue(addin);
		}

		public AddinStatistic(Addin addin, int start, int finish)
		{
			Addin = addin;
			Start = start;
			Finish = finish;
			Name = StringEnum.GetStringValue(addin);
		}

		[XmlIgnore()]
		public string Name
		{
			get
			{
				// Name is XmlIgnore, so after deserialization it is empty and gets filled lazily
				// from the StringValue attribute on the Addin enum member.
				if (String.IsNullOrEmpty(_name))
				{
					_name = StringEnum.GetStringValue(Addin);
				}
				return _name;
			}
			set
			{
				_name = value;
			}
		}

		public Addin Addin { get; set; }
		[DefaultValue(0)]
		public int Start { get; set; }
		[DefaultValue(0)]
		public int Finish { get; set; }
		[DefaultValue(0)]
		public int Exceptions { get; set; }

		public static string GetJsonProperty(string property, string value)
		{
			return string.Format("\"{0}\":\"{1}\"", property, value);
		}

		public static string ParseJsonProperty(string jsonRecord, out string property, out string value)
		{
			Regex rgx = new Regex(@"(?:\""|\')(?<key>[^""]*)(?:\""|\')(?=:)(?:\:\s*)(?:\""|\')?(?<value>true|false|[0-9a-zA-Z\+\-\,\.\$]*)");
			property = string.Empty;
			value = string.Empty;
			return string.Empty;
		}

		public virtual string GetJsonStatisticInfo()
		{
			// For example, a statistic named "x" with Start 3 and Finish 2 yields "x":"3.2".
			return GetJsonProperty(this.Name, GetStatisticInfo());
		}

		public virtual void ParseJsonStatisticInfo(string value)
		{
		}

		public virtual string GetStatisticInfo()
		{
			// A zero Finish is left out: Start 3 with Finish 0 gives "3", while Start 3 with
			// Finish 2 gives "3.2".
			if (Finish > 0)
			{
				return string.Format("{0}{1}{2}", Start, Delimiter, Finish);
			}
			return string.Format("{0}", Start);
		}

	}
}
