/*
 * Helpers that read Excel workbook state through COM. They restore a minimized first window, read
 * FullName by late binding with Excel's culture, compare workbooks by that name, and test the
 * shared, compatibility-mode and final flags. Properties that need Excel version 12 or later are
 * only read when appVersion is at least 12.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Reflection;
using System.Drawing;

using Microsoft.Office.Core;
using Microsoft.Office.Interop.Excel;
using Excel = Microsoft.Office.Interop.Excel;
using obdelixExcelUtils = ObroVik.AddIns.XL.adxExcelUtils;
using obdelixExcelWarnings = ObroVik.AddIns.XL.adxExcelWarnings;

namespace ObroVik.AddIns.XL
{
	[ComVisible(false)]
	public static class obdelixWorkbookUtils
	{
		public static void OpenMinimizedWindow(Excel._Workbook workbook)
		{
			// Both COM references are released in finally, even when the window access throws.
			Excel.Windows ws = null;
			Excel.Window wnd = null;

			try
			{
				if (workbook != null)
				{
					ws = workbook.Windows;
					if (ws != null && ws.Count > 0)
					{
						// Excel collections start at index 1, so this is the first window.
						wnd = ws[1];
						if (wnd.WindowState == XlWindowState.xlMinimized)
							wnd.WindowState = XlWindowState.xlNormal;
					}
				}
			}
			catch {}
			finally
			{
				if (ws != null)
					Common.adxUtils.ReleaseComObject(ws);
				ws = null;
				if (wnd != null)
					Common.adxUtils.ReleaseComObject(wnd);
				wnd = null;
			}
		}

		public static string FullName(Microsoft.Office.Interop.Excel.Workbook workbook)
		{
			return (string) workbook.GetType().InvokeMember(
				"FullName",
				BindingFlags.Default | BindingFlags.GetProperty,
				null,
				workbook,
				null,
				obdelixExcelUtils.Application.excelCulture);
		}

		public static bool SameWorkbook(Microsoft.Office.Interop.Excel.Workbook workbook1, Microsoft.Office.Interop.Excel.Workbook workbook2)
		{
			// Plain string equality, so two paths that differ only in letter case count as
			// different workbooks.
			return (FullName(workbook1) == FullName(workbook2));
		}

		public static bool IsShared(Microsoft.Office.Interop.Excel.Workbook workbook)
		{
			try
			{
				// Any failure, such as a missing property, is reported as not shared.
				return (bool) obdelixExcelUtils.GetProperty(workbook, "MultiUserEditing", null);
			}
			catch { return false; }
		}

		public static bool Excel8CompatibilityMode(Microsoft.Office.Interop.Excel.Workbook workbook)
		{
			// The && short-circuits, so below version 12 the property is never read and the result
			// is false; exceptions from GetProperty are not caught here.
			return (
				(int) obdelixExcelUtils.Application.appVersion >= 12 &&
				(bool) obdelixExcelUtils.GetProperty(workbook, "Excel8CompatibilityMode", null));
		}

		public static bool IsFinal(Microsoft.Office.Interop.Excel.Workbook workbook)
		{
			return IsFinal(workbook, false, null, null);
		}

		public static bool IsFinal(Microsoft.Office.Interop.Excel.Workbook workbook, bool showMessage, String windowCaption, Icon messageIcon)
		{
			try
			{
				if ((int) obdelixExcelUtils.Application.appVersion < 12)
				{
					return false;
				}

				object final = workbook.GetType().InvokeMember("Final", BindingFlags.Default | BindingFlags.GetProperty, null, workbook, new object[] {});

				// A null value counts as not final.
				if ((final != null) && Convert.ToBoolean(final))
				{
					if (showMessage)
						obdelixExcelWarnings.ShowFinalWarning(messageIcon, windowCaption);

					return true;
				}
			}
			catch(Exception){}

			// Also reached when the Final read throws.
			return false;
		}

	} // class obdelixWorkbookUtils
} // namespace ObroVik.AddIns.XL
