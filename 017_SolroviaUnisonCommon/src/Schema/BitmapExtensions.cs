using System;
using System.Drawing;

namespace Solrovia.Unison.Common.Schema
{
    /// <summary>
    /// Provides extension methods for comparing bitmaps
    /// </summary>
    public static class BitmapExtensions
    {
        /// <summary>
        /// Indicates whether two bitmaps have the same size and identical pixels.
        /// </summary>
        /// <param name="bmpOne">First image</param>
        /// <param name="bmpTwo">Second image</param>
        /// <returns>True when every pixel matches</returns>
        public static Boolean IsMatch(this Bitmap bmpOne, Bitmap bmpTwo)
        {
            // The size check comes first, so the GetPixel calls below stay in range for both
            // images.
            if (bmpOne.Width != bmpTwo.Width || bmpOne.Height != bmpTwo.Height)
                return false;

            // Returns at the first mismatch; a full match costs Width*Height pixel pairs, e.g.
            // 1024 for 32x32.
            for (Int32 x = 0; x < bmpOne.Width; x++)
            {
                for (Int32 y = 0; y < bmpOne.Height; y++)
                {
                    Color pixelOne = bmpOne.GetPixel(x, y);
                    Color pixelTwo = bmpTwo.GetPixel(x, y);
                    if (!pixelOne.Equals(pixelTwo))
                        return false;
                }
            }

            return true;
        }
    }
}
