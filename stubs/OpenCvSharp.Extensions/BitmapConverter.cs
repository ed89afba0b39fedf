// Replacement for OpenCvSharp4.Extensions' BitmapConverter, which is not served here: converts an
// 8-bit, 3-channel (BGR) Mat to a 24-bit Bitmap, row by row.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace OpenCvSharp.Extensions
{
    public static class BitmapConverter
    {
        public static Bitmap ToBitmap(Mat src)
        {
            if (src.Type() != MatType.CV_8UC3)
            {
                throw new ArgumentException("Only 8-bit, 3-channel images are converted.", nameof(src));
            }
            int width = src.Width;
            int height = src.Height;
            Bitmap bitmap = new Bitmap(width, height, PixelFormat.Format24bppRgb);
            BitmapData data = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format24bppRgb);
            byte[] row = new byte[width * 3];
            for (int y = 0; y < height; y++)
            {
                Marshal.Copy(src.Ptr(y), row, 0, row.Length);
                Marshal.Copy(row, 0, data.Scan0 + y * data.Stride, row.Length);
            }
            bitmap.UnlockBits(data);
            return bitmap;
        }
    }
}
