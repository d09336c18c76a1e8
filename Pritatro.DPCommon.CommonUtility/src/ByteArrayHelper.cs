/*
 * Concatenates any number of arrays of one element type into a single new array, keeping their
 * order.
 */
using System;
using System.Linq;

namespace Pritatro.DPCommon.CommonUtility
{
    public class ByteArrayHelper
    {
        public static T[] CombineArrays<T>(params T[][] arrays)
        {
            T[] arrayResult = new T[arrays.Sum(a => a.Length)];
            int offset = 0;
            foreach (T[] array in arrays)
            {
                Array.Copy(array, 0, arrayResult, offset, array.Length);
                // For example, lengths 2 and 3 copy at offsets 0 and then 2, giving a result of
                // length 5.
                offset += array.Length;
            }
            return arrayResult;
        }
    }
}
