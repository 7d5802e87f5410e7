/*
 * Copies and resizes two-dimensional arrays, filling any cells the source does not cover with new
 * instances.
 */
using System;
namespace CalviLix.Util
{
    public class ArrayUtil
    {
        public ArrayUtil()
        {
        }

        /// <summary>
        /// Copies over the source's full extent, so dst must be at least as large in both
        /// dimensions or indexing throws.
        /// </summary>
        public static void CopyMultiDim<T>(T[,] dst, T[,] src)
        {
            for (int x = 0; x < src.GetLength(0); ++x)
            {
                for (int y = 0; y < src.GetLength(1); ++y)
                {
                    dst[x, y] = src[x, y];
                }
            }
        }

        /// <summary>
        /// The new sizes must not be below src's; e.g. growing 2x2 to 3x2 creates new values at
        /// (2,0) and (2,1).
        /// </summary>
        public static T[,] ResizeRefMultiDim<T>(T[,] src, int nwidth, int nheigth) where T : new()
        {
            var result = new T[nwidth,nheigth];
            CopyMultiDim(result, src);

            for (int x = 0; x < result.GetLength(0); ++x)
            {
                for (int y = 0; y < result.GetLength(1); ++y)
                {
                    if (x < src.GetLength(0) && y < src.GetLength(1)) continue;
                    result[x,y] = Activator.CreateInstance<T>();
                }
            }

            return result;
        }
    }
}
