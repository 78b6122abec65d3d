/*
 * Scales WinForms control geometry and related sizes by the screen's horizontal DPI relative to
 * the 96 DPI design baseline. DPI is measured once, lazily, and cached in a static field that
 * every scaling helper, size property and exported constant reads. RelocateDPIManually walks a
 * control tree recursively, scaling each descendant's location, size and padding. It also reaches
 * into DevExpress editors and tree lists through reflection to resize their buttons, row heights,
 * fixed-width columns and drop-down item heights. Other members pick icon sizes from DPI bands,
 * read a monitor's working area and shrink fonts on OS major version 5.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ObroVik.AddIns.AdxControls;

namespace ObroVik.AddIns.Common
{
	[ComVisible(false)]
	public static class DPIUtils
	{
		/// <summary>
		/// Zero marks "not yet measured". Once set, the value is never refreshed, so a DPI change
		/// later in the process is not seen.
		/// </summary>
		static float dpi = 0;
		public static float DPI
		{
			get
			{
				// A throwaway form exists only to obtain a Graphics for reading DpiX; both are
				// disposed right after.
				if (dpi == 0)
				{
					Form form = new Form();
					Graphics graphics = form.CreateGraphics();
					dpi = graphics.DpiX;
					if (graphics != null)
						graphics.Dispose();
					graphics = null;
					form.Dispose();
				}
				return dpi;
			}
		}

		/// <summary>
		/// Converts a 96 DPI design size to the current DPI. At 120 DPI, 11 gives 13.75, which
		/// becomes 14. Convert.ToInt32 rounds halves to even, so 10 gives 12.5, which becomes 12.
		/// </summary>
		public static int GetSizeFromDpiInt(this int baseSize)
		{
			return Convert.ToInt32(baseSize * (DPI / 96));
		}

		/// <summary>
		/// Inverse of GetSizeFromDpiInt, turning a device size back into 96 DPI units; at 144 DPI,
		/// 30 becomes 20.
		/// </summary>
		public static int GetReverseSizeFromDpiInt(int baseSize)
		{
			return Convert.ToInt32(baseSize * (96 / DPI));
		}

		/// <summary>
		/// The root is passed with firstControl true, so its own bounds stay as they are and only
		/// descendants are scaled; tree list sizing is included.
		/// </summary>
		public static void RelocateDPIManually(Control parentControl, bool changeLocationAndSize)
		{
			relocateDPI(parentControl, changeLocationAndSize, true, true);
		}

		/// <summary>
		/// Same walk, but the caller decides whether tree list row heights, fixed column widths and
		/// repository combo items are scaled.
		/// </summary>
		public static void RelocateDPIManually(Control parentControl, bool changeLocationAndSize, bool changeTreeSize)
		{
			relocateDPI(parentControl, changeLocationAndSize, changeTreeSize, true);
		}

		/// <summary>
		/// Reads the collection's Count and Item through reflection and sets each button's Width to
		/// two thirds of parentHeight with integer division, so a height of 31 gives 20. Button
		/// heights are left alone.
		/// </summary>
		public static void RelocateDPIButtons(int parentHeight, object buttons, string parentControlTypeName)
		{
			if (buttons != null)
			{
				int buttonsCount = (int)buttons.GetType().InvokeMember("Count", BindingFlags.GetProperty, null, buttons, null);
				if (buttonsCount > 0)
				{
					for (int i = 0; i < buttonsCount; i++)
					{
						object ebtn = buttons.GetType().InvokeMember("Item", BindingFlags.GetProperty, null, buttons, new object[] { i });
						if (ebtn != null)
						{
							//Height should not be increased, but Width
							int parentHeightAdjusted = 2 * parentHeight / 3;
							ebtn.GetType().InvokeMember("Width", BindingFlags.SetProperty, null, ebtn, new object[] { parentHeightAdjusted });
						}
					}
				}
			}
		}

		/// <summary>
		/// Recursive core: every call below the root passes firstControl false, so scaling happens
		/// once per descendant.
		/// </summary>
		static void relocateDPI(Control parentControl, bool changeLocationAndSize, bool changeTreeSize, bool firstControl)
		{
			if (parentControl == null) return;

			Type parentType = parentControl.GetType();
			string typeName = (parentType != null) ? parentType.FullName : string.Empty;

			if (!firstControl)
			{
				if (changeLocationAndSize)
				{
					// Expand buttons, expandable panels and direct children of an expandable panel
					// keep their location, size and padding.
					if (typeName != "ObroVik.AddIns.Templates.CustomControls.ExpandButton"
						&& !(parentControl is ExpandablePanel)
						&& !(parentControl.Parent != null && parentControl.Parent is ExpandablePanel))
					{
						parentControl.Location = new Point(GetSizeFromDpiInt(parentControl.Location.X), GetSizeFromDpiInt(parentControl.Location.Y));
						parentControl.Size = new Size(GetSizeFromDpiInt(parentControl.Width), GetSizeFromDpiInt(parentControl.Height));
						parentControl.Padding = new Padding(GetSizeFromDpiInt(parentControl.Padding.Left),
							GetSizeFromDpiInt(parentControl.Padding.Top),
							GetSizeFromDpiInt(parentControl.Padding.Right),
							GetSizeFromDpiInt(parentControl.Padding.Bottom));
					}
				}
				else if (typeName == "DevExpress.XtraEditors.ComboBoxEdit"
					|| typeName == "DevExpress.XtraEditors.ButtonEdit"
					|| typeName == "DevExpress.XtraEditors.SpinEdit"
					|| typeName == "ObroVik.AddIns.XLMergeTables.MtwSelectRangeButtonEdit")
				{
					// Even with location and size scaling off, these single-line editors still get
					// a scaled height.
					parentControl.Height = GetSizeFromDpiInt(parentControl.Height);
				}

				// Button is a child of a parent.
				if (typeName == "DevExpress.XtraEditors.ComboBoxEdit"
					|| typeName == "DevExpress.XtraEditors.ButtonEdit"
					|| typeName == "DevExpress.XtraEditors.DateEdit"
					|| typeName == "DevExpress.XtraEditors.SpinEdit"
					|| typeName == "DevExpress.XtraEditors.PopupContainerEdit"
					|| typeName == "DevExpress.XtraEditors.Repository.RepositoryItemComboBox")
				{
					// This runs after the height scaling above, so the combo's drop-down item
					// height and the button widths follow the already scaled height. Any
					// reflection failure is swallowed, leaving the editor partly adjusted.
					try
					{
						object Buttons = null;
						object Properties = parentType.InvokeMember("Properties", BindingFlags.GetProperty, null, parentControl, null);
						if (typeName == "DevExpress.XtraEditors.ComboBoxEdit")
						{
							int DropDownItemHeight = (int)Properties.GetType().InvokeMember("DropDownItemHeight", BindingFlags.GetProperty, null, Properties, null);
							Properties.GetType().InvokeMember("DropDownItemHeight", BindingFlags.SetProperty, null, Properties, new object[] { parentControl.Height });
						}
						Buttons = Properties.GetType().InvokeMember("Buttons", BindingFlags.GetProperty, null, Properties, null);
						if (Buttons != null)
							RelocateDPIButtons(parentControl.Height, Buttons, typeName);
					}
					catch (Exception)
					{
					}
				}
				else if (typeName == "DevExpress.XtraTreeList.TreeList"
					|| typeName == "ObroVik.AddIns.xlFindBrokenLinks.CustomDXTreeList"
					|| typeName == "ObroVik.FuzzyDuplicateFinder.FuzzyFinderTreeList")
				{
					if (changeTreeSize)
					{
						try
						{//Can not be applied to the read-only "RowHeight" properties of the class "DevExpress.XtraTreeList.TreeList"
							// One try covers row height, column panel height and the columns. The
							// first exception skips everything after it in this block. Only
							// columns whose OptionsColumn.FixedWidth is true get a scaled Width.
							int RowHeight = (int)parentType.InvokeMember("RowHeight", BindingFlags.GetProperty, null, parentControl, null);
							parentType.InvokeMember("RowHeight", BindingFlags.SetProperty, null, parentControl, new object[] { GetSizeFromDpiInt(RowHeight) });
							int ColumnPanelRowHeight = (int)parentType.InvokeMember("ColumnPanelRowHeight", BindingFlags.GetProperty, null, parentControl, null);
							parentType.InvokeMember("ColumnPanelRowHeight", BindingFlags.SetProperty, null, parentControl, new object[] { GetSizeFromDpiInt(ColumnPanelRowHeight) });
							//Only columns with "OptionsColumn.FixedWidth" are scaled
							object Columns = parentType.InvokeMember("Columns", BindingFlags.GetProperty, null, parentControl, null);
							if (Columns != null)
							{
								int ColumnsCount = (int)Columns.GetType().InvokeMember("Count", BindingFlags.GetProperty, null, Columns, null);
								if (ColumnsCount > 0)
								{
									for (int i = 0; i < ColumnsCount; i++)
									{
										object Column = Columns.GetType().InvokeMember("Item", BindingFlags.GetProperty, null, Columns, new object[] { i });
										if (Column != null)
										{
											object OptionsColumn = Column.GetType().InvokeMember("OptionsColumn", BindingFlags.GetProperty, null, Column, null);
											if (OptionsColumn != null)
											{
												bool FixedWidth = (bool)OptionsColumn.GetType().InvokeMember("FixedWidth", BindingFlags.GetProperty, null, OptionsColumn, null);
												if (FixedWidth)
												{
													int Width = (int)Column.GetType().InvokeMember("Width", BindingFlags.GetProperty, null, Column, null);
													Column.GetType().InvokeMember("Width", BindingFlags.SetProperty, null, Column, new object[] { GetSizeFromDpiInt(Width) });
												}
											}
										}
									}
								}
							}
						}
						catch (Exception)
						{
						}
						// This separate try lets repository items be scaled even if the block
						// above failed. Only RepositoryItemComboBox items have their
						// DropDownItemHeight scaled.
						try
						{//Maybe Can not be applied to the read-only "RepositoryItems" properties of the class "DevExpress.XtraTreeList.TreeList"
							object RepositoryItems = parentType.InvokeMember("RepositoryItems", BindingFlags.GetProperty, null, parentControl, null);
							if (RepositoryItems != null)
							{
								int RepositoryItemsCount = (int)RepositoryItems.GetType().InvokeMember("Count", BindingFlags.GetProperty, null, RepositoryItems, null);
								if (RepositoryItemsCount > 0)
								{
									for (int i = 0; i < RepositoryItemsCount; i++)
									{
										object RepositoryItem = RepositoryItems.GetType().InvokeMember("Item", BindingFlags.GetProperty, null, RepositoryItems, new object[] { i });
										if (RepositoryItem != null && RepositoryItem.GetType().FullName == "DevExpress.XtraEditors.Repository.RepositoryItemComboBox")
										{
											int DropDownItemHeight = (int)RepositoryItem.GetType().InvokeMember("DropDownItemHeight", BindingFlags.GetProperty, null, RepositoryItem, null);
											RepositoryItem.GetType().InvokeMember("DropDownItemHeight", BindingFlags.SetProperty, null, RepositoryItem, new object[] { GetSizeFromDpiInt(DropDownItemHeight) });
										}
									}
								}
							}
						}
						catch (Exception)
						{
						}
					}
				}
			}


			// The walk stops at these editors so their internal child controls are not scaled a
			// second time. The same holds for the select-range editors and an expandable panel's
			// header below.
			if (typeName == "DevExpress.XtraEditors.ComboBoxEdit") return; //to prevent ControlsCollection
			if (typeName == "DevExpress.XtraEditors.ButtonEdit") return; //to prevent ControlsCollection
			if (typeName == "DevExpress.XtraEditors.SpinEdit") return; //to prevent ControlsCollection

			if (typeName == "AddIns.Templates.CustomControls.SelectRangeButtonEdit" || typeName == "ObroVik.AddIns.XLMergeTables.SelectRangeButtonEdit")
				return;

			if (parentControl.Parent != null && parentControl.Parent is ExpandablePanel
				&& (parentControl.Parent as ExpandablePanel).PanelHeader == parentControl)
				return;

			// Children are visited after the parent has been resized, depth first, in Controls
			// order.
			foreach (Control control in parentControl.Controls)
				relocateDPI(control, changeLocationAndSize, changeTreeSize, false);
		}


		/// <summary>
		/// Collects leaf controls depth first: a control that has children is not added itself,
		/// only its childless descendants. The same list is threaded through each call and
		/// returned.
		/// </summary>
		private static List<Control> GetAllControls(Control container, List<Control> list)
		{
			foreach (Control c in container.Controls)
			{
				if (c.Controls.Count > 0)
					list = GetAllControls(c, list);
				else
					list.Add(c);
			}
			return list;
		}

		/// <summary>
		/// Starts the leaf collection with an empty list.
		/// </summary>
		private static List<Control> getAllControls(Control container)
		{
			return GetAllControls(container, new List<Control>());
		}

		/// <summary>
		/// Acts only when the OS major version is 5; otherwise nothing changes. Only leaf controls
		/// are touched, so containers keep their fonts.
		/// </summary>
		public static void DecreaseFontSize4XP(Control container)
		{
			if (Environment.OSVersion.Version.Major == 5)
			{
				getAllControls(container).ForEach(decreaseFont);
			}
		}

		/// <summary>
		/// SimpleButton is skipped. The new font keeps only the old name and a size one unit
		/// smaller, built with the constructor's default style.
		/// </summary>
		private static void decreaseFont(Control k)
		{
			if (k.GetType().FullName != "DevExpress.XtraEditors.SimpleButton")
				k.Font = new Font(k.Font.Name, k.Font.Size - 1);
		}

		#region Exported Constants
		//TABS margins
		public static int DefaultPanelRightIndent = GetSizeFromDpiInt(11);
		/// <summary>
		/// These constants, like DefaultPanelRightIndent above, are computed during type
		/// initialization through DPI, so they keep the DPI measured at first use; at 120 DPI, 19
		/// becomes 24.
		/// </summary>
		public static int PanelControlsIndent = GetSizeFromDpiInt(19);
		public static int PanelLastControlIndent = GetSizeFromDpiInt(34);
		public static int PanelTextToBoxIndent = GetSizeFromDpiInt(11);
		public static int PanelActionButtonIndent = GetSizeFromDpiInt(24);
		public static int AutoScrollBottomMargin = GetSizeFromDpiInt(6);
		public static int ActionButtonMoveHeight = GetSizeFromDpiInt(36);

		/// <summary>
		/// Returns the working-area width, which excludes docked bars, of the monitor showing the
		/// window. It returns 0 when no screen is found or the lookup throws.
		/// </summary>
		public static int GetScreenWidth(IntPtr excelWindowHandle)
		{
			try
			{
				Screen screen = Screen.FromHandle(excelWindowHandle);
				if (screen == null) return 0;
				return screen.WorkingArea.Width;
			}
			catch (Exception)
			{
			}
			return 0;
		}
		/// <summary>
		/// Height counterpart of GetScreenWidth, with the same 0 result on failure.
		/// </summary>
		public static int GetScreenHeight(IntPtr excelWindowHandle)
		{
			try
			{
				Screen screen = Screen.FromHandle(excelWindowHandle);
				if (screen == null) return 0;
				return screen.WorkingArea.Height;
			}
			catch (Exception)
			{
			}
			return 0;
		}

		/// <summary>
		/// True at 144 DPI or more on a working area narrower than 2560 pixels. A failed screen
		/// lookup yields width 0, so at high DPI the result is then also true.
		/// </summary>
		public static bool IsShortRibbonTabNames(IntPtr excelWindowHandle)
		{
			if (DPI >= 144 && GetScreenWidth(excelWindowHandle) < 2560)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Builds a square bitmap; the Icon constructor picks the icon image closest to the
		/// requested size.
		/// </summary>
		public static Image GetImageFromIcon(Icon icon, int width)
		{
			Icon customIcon = new Icon(icon, new Size(width, width));
			return customIcon.ToBitmap();
		}

		/// <summary>
		/// Same as the square overload, but for any width and height.
		/// </summary>
		public static Image GetImageFromIcon(Icon icon, Size size)
		{
			Icon customIcon = new Icon(icon, size);
			return customIcon.ToBitmap();
		}

		/// <summary>
		/// DPI bands map 96 to 13, 120 to 16, 144 to 19, 168 to 23 and 192 or more to 26. Values in
		/// between fall to the lower band, so 130 DPI gives 16.
		/// </summary>
		public static int BadgeSize
		{
			get
			{
				if (DPIUtils.DPI >= 192)
					return 26;
				else if (DPIUtils.DPI >= 168)
					return 23;
				else if (DPIUtils.DPI >= 144)
					return 19;
				else if (DPIUtils.DPI >= 120)
					return 16;
				else
					return 13;
			}
		}

		/// <summary>
		/// Each band equals 16 times DPI/96 at the band's threshold, so 144 gives 24. Sizes are
		/// capped at 32 from 192 DPI upward.
		/// </summary>
		public static int SmallIconSize
		{
			get
			{
				if (DPIUtils.DPI >= 192)
					return 32;
				else if (DPIUtils.DPI >= 168)
					return 28;
				else if (DPIUtils.DPI >= 144)
					return 24;
				else if (DPIUtils.DPI >= 120)
					return 20;
				else
					return 16;
			}
		}

		/// <summary>
		/// Each band equals 32 times DPI/96 at its threshold, giving 40, 48, 56 and 64. The default
		/// of 32 covers anything under 120 DPI.
		/// </summary>
		public static int RibbonBigconSize
		{
			get
			{
				if (DPIUtils.DPI >= 192)
					return 64;
				else if (DPIUtils.DPI >= 168)
					return 56;
				else if (DPIUtils.DPI >= 144)
					return 48;
				else if (DPIUtils.DPI >= 120)
					return 40;
				else
					return 32;
			}
		}

		#endregion
	}
}
