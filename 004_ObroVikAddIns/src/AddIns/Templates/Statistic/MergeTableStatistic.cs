/*
 * Usage statistic for the merge-table add-in, with counters Step2 to Step6 between Start and
 * Finish. The counters go out as a seven-part dot-separated string and are parsed back in the same
 * order.
 */
using System;
using System.Runtime.InteropServices;

namespace AddIns.Templates.Statistic
{
	[ComVisibleAttribute(false)]
	public class MergeTableStatistic : AddinStatistic
	{
		public MergeTableStatistic() : base()
		{
		}

		public MergeTableStatistic(Addin addin) : base(addin)
		{
		}

		public MergeTableStatistic(Addin addin, int start, int finish)
			: base(addin, start, finish)
		{
		}

		#region Addin properties
		public int Step2 { get; set; }

		public int Step3 { get; set; }

		public int Step4 { get; set; }

		public int Step5 { get; set; }

		public int Step6 { get; set; }
		#endregion

		public override string GetStatisticInfo()
		{
			// For example, Start 1, Step2–Step6 set to 2–6 and Finish 7 produce "1.2.3.4.5.6.7";
			// Exceptions is not included.
			return string.Format("{1}{0}{2}{0}{3}{0}{4}{0}{5}{0}{6}{0}{7}",
				Delimiter,
				Start,
				Step2,
				Step3,
				Step4,
				Step5,
				Step6,
				Finish);
		}

		public override void ParseJsonStatisticInfo(string value)
		{
			// Everything is reset first, so parts beyond the end of a short input stay zero.
			Start = 0;
			Step2 = 0;
			Step3 = 0;
			Step4 = 0;
			Step5 = 0;
			Step6 = 0;
			Finish = 0;

			//1.2.3.4.5.6.7
			string[] items = value.Split(Delimiter);
			// Parsing stops quietly at the first missing or non-numeric part, and earlier
			// assignments are kept.
			try
			{
				Start = Convert.ToInt32(items[0]);
				Step2 = Convert.ToInt32(items[1]);
				Step3 = Convert.ToInt32(items[2]);
				Step4 = Convert.ToInt32(items[3]);
				Step5 = Convert.ToInt32(items[4]);
				Step6 = Convert.ToInt32(items[5]);
				Finish = Convert.ToInt32(items[6]);
			}
			catch
			{
			}
		}

	}
}
