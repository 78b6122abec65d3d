/*
 * Builds the colour grid for a theme colour picker from the active Excel workbook's theme. Ten
 * theme colours form the columns, and six rows hold each colour plus five derived shades, stored
 * row after row in one flat array. GetThemeColors reads the workbook's Theme and ThemeColorScheme
 * by late-bound reflection, fetches each scheme colour through getThemeColor, then derives every
 * row's shade with getThemeColorForPalette. When no workbook is open or any step of that reading
 * throws, a fixed 60-entry default table is copied in instead. The COM objects obtained are
 * released once the reading ends, whether it succeeded or not.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;
using ObroVik.AddIns.XL;
using ObroVik.AddIns.Common;
using System.Collections.ObjectModel;
using Microsoft.Office.Interop.Excel;

namespace ObroVik.AddIns.AdxControls
{
    public static class ExcelThemeColorHelper
    {
        /// <summary>
        /// Number of palette rows: the base theme colour plus five shades; getThemeColorForPalette
        /// accepts only rows 0 to 5, so changing this count means changing that method too.
        /// </summary>
        public const int ColorPaletteRowsCount = 6;

        /// <summary>
        /// Ten fixed colours that do not depend on the workbook theme.
        /// </summary>
        public static Color[] DefaultStandardColors = new Color[] {
            System.Drawing.Color.DarkRed ,System.Drawing.Color.Red , System.Drawing.Color.Orange ,
            System.Drawing.Color.Yellow ,System.Drawing.Color.LightGreen , System.Drawing.Color.Green ,
            System.Drawing.Color.LightBlue , System.Drawing.Color.Blue , System.Drawing.Color.DarkBlue , System.Drawing.Color.Purple  
        };

        /// <summary>
        /// Fallback grid used when the theme can't be read: 60 colours, six rows of ten, in the
        /// same row-major order and column order as paletteRowColorIndexes. Its first two columns
        /// equal what getThemeColorForPalette yields for white and black, e.g. the second column
        /// runs Black, Gray (128), then greys 89, 64, 38 and 13.
        /// </summary>
        private static Color[] defaultPaletteColors = new Color[] { 
            Color.White ,Color.Black ,Color.FromArgb(231, 230, 230) ,Color.FromArgb(68, 84,106),
            Color.FromArgb(91, 155, 213) ,Color.FromArgb(237, 125, 49) ,Color.FromArgb(165, 165, 165) ,
            Color.FromArgb(255, 192, 0) ,Color.FromArgb(68, 114, 196), Color.FromArgb(112, 173, 71),
            Color.FromArgb(242, 242, 242) ,Color.Gray, Color.FromArgb(208, 206, 206) ,Color.FromArgb(214, 220, 228) ,
            Color.FromArgb(221, 235, 247) , Color.FromArgb(252, 228, 214) ,Color.FromArgb(237, 237, 237) ,Color.FromArgb(255, 242, 204),
            Color.FromArgb(217, 225, 242) , Color.FromArgb(226, 239, 218), Color.FromArgb(217, 217, 217), Color.FromArgb(89, 89, 89) ,
            Color.FromArgb(174, 170, 170) , Color.FromArgb(172, 185, 202), Color.FromArgb(189, 215, 238) ,Color.FromArgb(248, 203, 173) ,
            Color.FromArgb(219, 219, 219) ,Color.FromArgb(255, 230, 153) ,Color.FromArgb(180, 198, 231) ,Color.FromArgb(198, 224, 180) ,
            Color.FromArgb(191, 191, 191) ,Color.FromArgb(64, 64, 64) ,Color.FromArgb(117, 113, 113) ,Color.FromArgb(132, 151, 176) ,
            Color.FromArgb(155, 194, 230) ,Color.FromArgb(244, 176, 132) ,Color.FromArgb(201, 201, 201) ,Color.FromArgb(255, 217, 102) ,
            Color.FromArgb(142, 169, 219) ,Color.FromArgb(169, 208, 142) ,Color.FromArgb(166, 166, 166) ,Color.FromArgb(38 , 38 , 38) ,
            Color.FromArgb(58 ,56 , 56) ,Color.FromArgb(51 , 63 , 79) ,Color.FromArgb(47 , 117, 181) ,Color.FromArgb(198 , 89 , 17) ,
            Color.FromArgb(123 , 123, 123) ,Color.FromArgb(191 , 143 , 0) ,Color.FromArgb(48 , 84 , 150) ,Color.FromArgb(84 , 130 , 53) ,
            Color.Gray ,Color.FromArgb(13 , 13 , 13), Color.FromArgb(22 ,22 , 22) ,Color.FromArgb(34 , 43 , 53) ,Color.FromArgb(31 , 78 , 120) ,
            Color.FromArgb(131 , 60 , 12) ,Color.FromArgb(82 , 82 , 82) ,Color.FromArgb(128 , 96 , 0) ,Color.FromArgb(32 , 55 , 100) ,
            Color.FromArgb(55 , 86 , 35)
        };

        /// <summary>
        /// Column order of the palette. Each value is cast to int and used as an index into the
        /// scheme colours read in enum order, which works only while each member's value equals its
        /// position in Enum.GetValues.
        /// </summary>
        private static readonly ReadOnlyCollection<ExcelThemeColorSchemeIndex> paletteRowColorIndexes = Array.AsReadOnly(new ExcelThemeColorSchemeIndex[] {
            ExcelThemeColorSchemeIndex.Light1,ExcelThemeColorSchemeIndex.Dark1,ExcelThemeColorSchemeIndex.Light2,
             ExcelThemeColorSchemeIndex.Dark2,ExcelThemeColorSchemeIndex.Accent1,ExcelThemeColorSchemeIndex.Accent2,
             ExcelThemeColorSchemeIndex.Accent3,ExcelThemeColorSchemeIndex.Accent4,ExcelThemeColorSchemeIndex.Accent5,
             ExcelThemeColorSchemeIndex.Accent6});

        public static Color[] GetThemeColors()
        {
            // The fill loop writes ColorPaletteRowsCount times paletteRowColorIndexes.Count
            // entries; the fallback copies its 60 entries starting at index 0.
            var themeColors = new Color[ColorPaletteRowsCount * Enum.GetValues(typeof(ExcelThemeColorSchemeIndex)).Length];
            var needDefaultColors = false;

            object theme = null;
            object themeColorScheme = null;
            var activeWorkbook = adxExcelUtils.Application.ActiveWorkbook;
            if (activeWorkbook != null)
            {
                try
                {
                    // Alerts are switched off only around the Theme read so that any prompt Excel
                    // raises there stays hidden; the inner finally restores the user's setting
                    // even when the read throws.
                    var displayAlerts = adxExcelUtils.Application.DisplayAlerts;
                    adxExcelUtils.Application.DisplayAlerts = false;
                    try
                    {
                        theme = activeWorkbook.GetType().InvokeMember("Theme", BindingFlags.GetProperty, null, activeWorkbook, null);
                    }
                    finally
                    {
                        adxExcelUtils.Application.DisplayAlerts = displayAlerts;
                    }

                    themeColorScheme = theme.GetType().InvokeMember("ThemeColorScheme", BindingFlags.GetProperty, null, theme, null);

                    // Scheme colours are read once, in enum order, and reused for every row.
                    var themeColorIndexes = (ExcelThemeColorSchemeIndex[])Enum.GetValues(typeof(ExcelThemeColorSchemeIndex));

                    var themeColorsFirstRow = new Color[themeColorIndexes.Length];

                    for (var i = 0; i < themeColorIndexes.Length; i++)
                    {
                        themeColorsFirstRow[i] = getThemeColor(themeColorScheme, themeColorIndexes[i]);
                    }

                    var index = 0;
                    // Row-major fill: the entry for rowIndex and colIndex lands at
                    // rowIndex*10+colIndex, so row 2, column 4 (Accent1) goes to index 24.
                    for (var rowIndex = 0; rowIndex < ColorPaletteRowsCount; rowIndex++)
                    {
                        for (var colIndex = 0; colIndex < paletteRowColorIndexes.Count; colIndex++)
                        {
                            themeColors[index] = getThemeColorForPalette(themeColorsFirstRow[(int)paletteRowColorIndexes[colIndex]], rowIndex);
                            index++;
                        }
                    }
                }
                catch
                {
                    // Any failure, including a missing theme, falls back to the defaults below,
                    // which overwrite the partly filled entries from index 0.
                    needDefaultColors = true;
                }
                finally
                {
                    // Runs on success and failure alike; theme and themeColorScheme are still null
                    // if the failure came before they were assigned.
                    adxUtils.ReleaseComObject(activeWorkbook);
                    adxUtils.ReleaseComObject(theme);
                    adxUtils.ReleaseComObject(themeColorScheme);
                }
            }
            else
            {
                // No open workbook means no theme to read, so the default grid is used.
                needDefaultColors = true;
            }

            if (needDefaultColors)
            {
                defaultPaletteColors.CopyTo(themeColors, 0);
            }

            return themeColors;
        }

        /// <summary>
        /// Fetches one scheme colour by calling Colors with a one-based index, hence the enum value
        /// plus one, and converts its RGB property, an OLE colour integer, to a Color.
        /// </summary>
        private static Color getThemeColor(object themeColorScheme, ExcelThemeColorSchemeIndex themeColorIndex)
        {
            var ienum = (int)themeColorIndex + 1;
            
            var themeColor = themeColorScheme.GetType().InvokeMember("Colors", BindingFlags.InvokeMethod, null, themeColorScheme, new object[] { ienum });
            return ColorTranslator.FromOle((int)themeColor.GetType().InvokeMember("RGB", BindingFlags.GetProperty, null, themeColor, null));
        }
        
        /// <summary>
        /// Derives the shade for one palette row from a base theme colour, choosing by
        /// Color.GetBrightness (0 to 1): pure black and pure white map to fixed greys, other
        /// colours up to 0.7 are lightened by ControlPaint.Light in rows 1 to 3 and passed to
        /// ControlPaint.Dark in rows 4 and 5, and brighter colours go through ControlPaint.Dark
        /// with a factor rising from -0.36 in row 1 to 0.86 in row 5.
        /// </summary>
        private static Color getThemeColorForPalette(Color themecolor, int paletteRowIndex)
        {
            // Only rows 0 to 5 are valid, matching ColorPaletteRowsCount; GetThemeColors never
            // passes anything else.
            if (paletteRowIndex < 0 || paletteRowIndex > 5)
            {
                throw new ArgumentOutOfRangeException("paletteRowIndex");
            }
            // Row 0 is the theme colour itself.
            if (paletteRowIndex == 0)
            {
                return themecolor;
            }          

            var color = themecolor;
            var brightness = themecolor.GetBrightness();
            switch (paletteRowIndex)
            {
                case 1:
                    // Example: Accent2 (237,125,49) has brightness (237+49)/510, about 0.56, so
                    // row 1 lightens it by 1.6.
                    if (themecolor.GetBrightness() <= 0.7)
                    {
                        // Brightness is exactly 0 only for pure black, which gets a fixed grey
                        // rather than a lightened copy.
                        if (themecolor.GetBrightness() == 0.0)
                        {
                            color = Color.FromArgb(128, 128, 128);
                        }
                        else
                        {
                            color = ControlPaint.Light(themecolor, 1.6f);
                        }
                    }
                    else if (themecolor.GetBrightness() == 1)
                    {
                        // Brightness is exactly 1 only for pure white.
                        color = Color.FromArgb(242, 242, 242);
                    }
                    else
                    {
                        // Colours above 0.7 but below 1, such as (231,230,230) with brightness
                        // about 0.90, take this branch.
                        color = ControlPaint.Dark(themecolor, -0.36f);
                    }
                    break;
                case 2:
                    // Same three-way split as row 1 with weaker lightening (1.2) and fixed greys
                    // 89 for black and 217 for white.
                    if (themecolor.GetBrightness() <= 0.7)
                    {

                        if (themecolor.GetBrightness() == 0.0)
                        {
                            color = Color.FromArgb(89, 89, 89);
                        }
                        else
                        {
                            color = ControlPaint.Light(themecolor, 1.2f);
                        }
                    }
                    else if (themecolor.GetBrightness() == 1)
                    {
                        color = Color.FromArgb(217, 217, 217);
                    }
                    else 
                    {
                        color = ControlPaint.Dark(themecolor, -0.13f);
                    }
                    break;
                case 3:
                    // Row 3: lightening 0.8, greys 64 for black and 191 for white.
                    if (themecolor.GetBrightness() <= 0.7)
                    {

                        if (themecolor.GetBrightness() == 0.0)
                        {
                            color = Color.FromArgb(64, 64, 64);
                        }
                        else
                        {
                            color = ControlPaint.Light(themecolor, 0.8f);
                        }
                    }
                    else if (themecolor.GetBrightness() == 1)
                    {
                        color = Color.FromArgb(191, 191, 191);
                    }
                    else 
                    {
                        color = ControlPaint.Dark(themecolor, 0.25f);
                    }
                    break;
                case 4:
                    // From row 4 on, colours up to 0.7 go through ControlPaint.Dark as well; greys
                    // are 38 for black and 166 for white.
                    if (themecolor.GetBrightness() <= 0.7)
                    {

                        if (themecolor.GetBrightness() == 0.0)
                        {
                            color = Color.FromArgb(38, 38, 38);
                        }
                        else
                        {
                            color = ControlPaint.Dark(themecolor, (float)-0.1342);
                        }
                    }
                    else if (themecolor.GetBrightness() == 1)
                    {
                        color = Color.FromArgb(166, 166, 166);
                    }
                    else
                    {
                        color = ControlPaint.Dark(themecolor, (float)0.63);
                    }
                    break;
                case 5:
                    // Darkest row: factor 0.25 for dark colours and 0.86 for bright ones, greys 13
                    // for black and 128 for white.
                    if (themecolor.GetBrightness() <= 0.7)
                    {

                        if (themecolor.GetBrightness() == 0.0)
                        {
                            color = Color.FromArgb(13, 13, 13);
                        }
                        else
                        {
                            color = ControlPaint.Dark(themecolor, (float)0.25);
                        }
                    }
                    else if (themecolor.GetBrightness() == 1)
                    {
                        color = Color.FromArgb(128, 128, 128);
                    }
                    else
                    {
                        color = ControlPaint.Dark(themecolor, (float)0.86);
                    }
                    break;
            }
            // A row matched by no case would return the input unchanged, but the range check above
            // leaves only rows 1 to 5 here.
            return color;
        }
    }
}
