/*
 * Usage statistic for the consolidate-worksheets add-in, with four step counters between Start and
 * Finish. The counters go out as a six-part dot-separated string and come back from one.
 */
using System;
using System.Runtime.InteropServices;

namespace AddIns.Templates.Statistic
{
	[ComVisibleAttribute(false)]
	public class ConsolidateWorksheets : AddinStatistic
	{
		public ConsolidateWorksheets() : base()
		{
		}

		public ConsolidateWorksheets(Addin addin) : base(addin)
		{
		}

		public ConsolidateWorksheets(Addin addin, int start, int finish)
			: base(addin, start, finish)
		{
		}

		#region Addin properties
		public int Step1 { get; set; }

		public int Step2 { get; set; }

		public int Step3 { get; set; }

		public int Step4 { get; set; }
		#endregion

		public override string GetStatisticInfo()
		{
			// For example, Start 1, Step1–Step4 set to 2–5 and Finish 6 produce "1.2.3.4.5.6"; the
			// Exceptions counter is not written.
			return string.Format("{1}{0}{2}{0}{3}{0}{4}{0}{5}{0}{6}",
				Delimiter,
				Start,
				Step1,
				Step2,
				Step3,
				Step4,
				Finish);
		}

		public override void ParseJsonStatisticInfo(string value)
		{
			// Every counter is zeroed first, so a short or malformed string leaves zeros in the
			// fields after the first part that fails.
			Start = 0;
			Step1 = 0;
			Step2 = 0;
			Step3 = 0;
			Step4 = 0;
			Finish = 0;

			//1.2.3.4.5.6
			string[] items = value.Split(Delimiter);

			// A missing part (IndexOutOfRangeException) or a non-numeric part (FormatException) is
			// swallowed; fields parsed before the failure keep their values.
			try
			{
				Start = Convert.ToInt32(items[0]);
				Step1 = Convert.ToInt32(items[1]);
				Step2 = Convert.ToInt32(items[2]);
				Step3 = Convert.ToInt32(items[3]);
				Step4 = Convert.ToInt32(items[4]);
				Finish = Convert.ToInt32(items[5]);
			}
			catch
			{
			}
		}

	}
}
