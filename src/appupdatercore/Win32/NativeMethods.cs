using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;

namespace appupdatercore.Win32
{
    /// <summary>
    /// gdi32 calls of the Torritix skin, with managed fallbacks where gdi32 is missing (Mono).
    /// </summary>
    internal static class NativeMethods
    {
        /// <summary>
        /// Keeps the fallback region alive: Mono's Region.FromHrgn copies the region behind the
        /// handle, so it must not be freed before that call.
        /// </summary>
        private static Region _lastRegion;

        [DllImport("gdi32.dll", EntryPoint = "AddFontMemResourceEx")]
        private static extern IntPtr GdiAddFontMemResourceEx(IntPtr pbFont, uint cbFont, IntPtr pdv, ref uint pcFonts);

        [DllImport("gdi32.dll", EntryPoint = "CreateRoundRectRgn")]
        private static extern IntPtr GdiCreateRoundRectRgn(int x1, int y1, int x2, int y2, int cx, int cy);

        /// <summary>
        /// Registers a font from memory with GDI; IntPtr.Zero where gdi32 is missing.
        /// </summary>
        public static IntPtr AddFontMemResourceEx(IntPtr pbFont, uint cbFont, IntPtr pdv, ref uint pcFonts)
        {
            try
            {
                return GdiAddFontMemResourceEx(pbFont, cbFont, pdv, ref pcFonts);
            }
            catch (Exception e) when (e is DllNotFoundException || e is EntryPointNotFoundException)
            {
                return IntPtr.Zero;
            }
        }

        /// <summary>
        /// A rounded-rectangle region handle for Region.FromHrgn. Where gdi32 is missing, the
        /// handle of a managed Region, which Mono's Region.FromHrgn accepts, valid until the next
        /// call.
        /// </summary>
        public static IntPtr CreateRoundRectRgn(int x1, int y1, int x2, int y2, int cx, int cy)
        {
            try
            {
                return GdiCreateRoundRectRgn(x1, y1, x2, y2, cx, cy);
            }
            catch (Exception e) when (e is DllNotFoundException || e is EntryPointNotFoundException)
            {
                Region region = RoundRect(new Rectangle(x1, y1, x2 - x1, y2 - y1), cx, cy);
                if (_lastRegion != null)
                    _lastRegion.Dispose();
                _lastRegion = region;
                using (var bitmap = new Bitmap(1, 1))
                using (Graphics g = Graphics.FromImage(bitmap))
                    return region.GetHrgn(g);
            }
        }

        /// <summary>
        /// The rectangle with corners rounded by ellipses cx wide and cy high.
        /// </summary>
        private static Region RoundRect(Rectangle r, int cx, int cy)
        {
            if (cx <= 1 || cy <= 1)
                return new Region(r);

            using (var path = new GraphicsPath())
            {
                path.AddArc(r.Left, r.Top, cx, cy, 180, 90);
                path.AddArc(r.Right - cx, r.Top, cx, cy, 270, 90);
                path.AddArc(r.Right - cx, r.Bottom - cy, cx, cy, 0, 90);
                path.AddArc(r.Left, r.Bottom - cy, cx, cy, 90, 90);
                path.CloseFigure();
                return new Region(path);
            }
        }
    }
}
