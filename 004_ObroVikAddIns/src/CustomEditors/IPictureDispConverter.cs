/*
 * Turns an IPictureDisp whose handle refers to a 32-bit DIB section into a 32bppArgb GDI+ Bitmap
 * that keeps per-pixel alpha. Both public methods first read the DIB section header with GetObject
 * to get the size and a pointer to the raw pixels. ConvertWithAlphaBlend blacks out fully
 * transparent pixels in the source in place and then lets GDI AlphaBlend copy it through device
 * contexts. ConvertPixelByPixel reads each pixel itself and copies only those with nonzero alpha
 * into a new Bitmap.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using UXTheme = System.Windows.Forms.VisualStyles.VisualStyleRenderer;
using UXParts = System.Windows.Forms.VisualStyles.VisualStyleElement;
using AddinExpress.MSO;

namespace ObroVik.AddIns.CustomEditors
{
    public class IPictureDispConverter
    {
        [DllImport("gdi32.dll", EntryPoint = "GdiAlphaBlend", CallingConvention = CallingConvention.StdCall)]
        public static extern bool AlphaBlend(
            IntPtr hdcDest,
            int nXOriginDest,
            int nYOriginDest,
            int nWidthDest,
            int nHeightDest,
            IntPtr hdcSrc,
            int nXOriginSrc,
            int nYOriginSrc,
            int nWidthSrc,
            int nHeightSrc,
            BLENDFUNCTION blendFunction);

        /// <summary>
        /// Mirrors the Win32 BLENDFUNCTION layout byte for byte, so the field order must not
        /// change.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct BLENDFUNCTION
        {
            public byte BlendOp;
            public byte BlendFlags;
            public byte SourceConstantAlpha;
            public byte AlphaFormat;
            public BLENDFUNCTION(byte op, byte flags, byte alpha, byte format)
            {
                BlendOp = op;
                BlendFlags = flags;
                SourceConstantAlpha = alpha;
                AlphaFormat = format;
            }
        }

        [DllImport("gdi32.dll", SetLastError = true, ExactSpelling = true)]
        public static extern IntPtr CreateCompatibleDC(IntPtr hdc);

        [DllImport("gdi32.dll", SetLastError = true, ExactSpelling = true)]
        public static extern bool DeleteDC(IntPtr hdc);

        [DllImport("gdi32.dll", SetLastError = true, ExactSpelling = true)]
        public static extern IntPtr SelectObject(IntPtr hdc, IntPtr hgdiobj);

        [DllImport("gdi32.dll", SetLastError = true, ExactSpelling = true)]
        public static extern bool DeleteObject(IntPtr hObject);

        [DllImport("gdiplus.dll", CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int GdipCreateBitmapFromHBITMAP(IntPtr hbitmap, IntPtr hpalette, out IntPtr bitmap);

        [DllImport("gdi32.dll", EntryPoint = "GetObject")]
        public static extern int GetObjectDIBSection(
            IntPtr hObject,
            int nCount,
            ref DIBSECTION lpObject);

        /// <summary>
        /// The pixel layout of a 32-bit DIB in memory is blue, green, red and then the fourth byte,
        /// which both converters read as alpha.
        /// </summary>
        public struct RGBQUAD
        {
            public byte rgbBlue;
            public byte rgbGreen;
            public byte rgbRed;
            public byte rgbReserved;
        }

        public struct BITMAP
        {
            public int bmType;
            public int bmWidth;
            public int bmHeight;
            public int bmWidthBytes;
            public short bmPlanes;
            public short bmBitsPixel;
            public IntPtr bmBits;
        }

        public struct BITMAPINFOHEADER
        {
            public int biSize;
            public int biWidth;
            public int biHeight;
            public short biPlanes;
            public short biBitCount;
            public int biCompression;
            public int biSizeImage;
            public int biXPelsPerMeter;
            public int biYPelsPerMeter;
            public int biClrUsed;
            public int bitClrImportant;
        }

        /// <summary>
        /// Field order and sizes must match the Win32 DIBSECTION, because GetObject writes the
        /// structure in place using the size passed to it.
        /// </summary>
        public struct DIBSECTION
        {
            public BITMAP dsBm;
            public BITMAPINFOHEADER dsBmih;
            public int dsBitField1;
            public int dsBitField2;
            public int dsBitField3;
            public IntPtr dshSection;
            public int dsOffset;
        }

        public const byte AC_SRC_OVER = 0;
        public const byte AC_SRC_ALPHA = 1;

        /// <summary>
        /// Modifies the source pixels in place: channels of any pixel with zero alpha are set to
        /// zero before blending. AlphaBlend with AC_SRC_ALPHA, a constant alpha of 255 and
        /// AC_SRC_OVER blends using each pixel's own alpha only.
        /// </summary>
        public static Bitmap ConvertWithAlphaBlend(IPictureDisp ipd)
        {
            DIBSECTION dib = new DIBSECTION();
            GetObjectDIBSection(new IntPtr(ipd.Handle), Marshal.SizeOf(dib), ref dib);
            int width = dib.dsBm.bmWidth;
            int height = dib.dsBm.bmHeight;
            unsafe
            {
                RGBQUAD* rgb_ptr = (RGBQUAD*)(dib.dsBm.bmBits);
                // Pixels are addressed as row * biWidth + column, which assumes 4 bytes per pixel
                // so that each row is exactly biWidth RGBQUADs long.
                for (int i = 0; i < dib.dsBmih.biWidth; ++i)
                    for (int j = 0; j < dib.dsBmih.biHeight; ++j)
                    {
                        int index = j * dib.dsBmih.biWidth + i;
                        if (rgb_ptr[index].rgbReserved == 0)
                        {
                            rgb_ptr[index].rgbRed = 0;
                            rgb_ptr[index].rgbGreen = 0;
                            rgb_ptr[index].rgbBlue = 0;
                        }
                    }
            }
            Bitmap bmp = new Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            Graphics g = Graphics.FromImage(bmp);
            IntPtr hdcDest = g.GetHdc();
            IntPtr hdcSrc = CreateCompatibleDC(hdcDest);
            // The picture's bitmap has to be selected into a memory DC to be a blend source; the
            // previous object is restored before DeleteDC.
            IntPtr fOld = SelectObject(hdcSrc, new IntPtr(ipd.Handle));
            BLENDFUNCTION blend = new BLENDFUNCTION(AC_SRC_OVER, 0, 255, AC_SRC_ALPHA);
            AlphaBlend(hdcDest, 0, 0, width, height, hdcSrc, 0, 0, width, height, blend);
            SelectObject(hdcSrc, fOld);
            DeleteDC(hdcSrc);
            // The HDC must be released before the Graphics object is disposed.
            g.ReleaseHdc(hdcDest);
            g.Dispose();
            return bmp;
        }

        /// <summary>
        /// Pixels with zero alpha are skipped and keep the new bitmap's initial value; all other
        /// pixels are copied with their stored alpha and color bytes as they are.
        /// </summary>
        public static Bitmap ConvertPixelByPixel(IPictureDisp ipd)
        {
            DIBSECTION dib = new DIBSECTION();
            GetObjectDIBSection(new IntPtr(ipd.Handle), Marshal.SizeOf(dib), ref dib);
            int width = dib.dsBm.bmWidth;
            int height = dib.dsBm.bmHeight;
            Bitmap bmp = new Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            unsafe
            {
                RGBQUAD* rgb_ptr = (RGBQUAD*)(dib.dsBm.bmBits);
                for (int i = 0; i < dib.dsBmih.biWidth; ++i)
                    for (int j = 0; j < dib.dsBmih.biHeight; ++j)
                    {
                        // Row j of the bottom-up DIB is written to row height - 1 - j of the
                        // top-down bitmap, so the image keeps its orientation.
                        int index = j * dib.dsBmih.biWidth + i;
                        if (rgb_ptr[index].rgbReserved != 0)
                        {
                            bmp.SetPixel(i, height - 1 - j, Color.FromArgb(rgb_ptr[index].rgbReserved, rgb_ptr[index].rgbRed, rgb_ptr[index].rgbGreen, rgb_ptr[index].rgbBlue));
                        }
                    }
            }
            return bmp;
        }
    }
}
