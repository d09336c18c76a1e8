using System;
using System.Collections.Generic;
using System.Globalization;
using Pritatro.Common.CustomException;

namespace Pritatro.Common.CommonEntity
{
    /// <summary>
    /// Thresholds for the cache: size, time span and disk capacity. The default constructor zeroes
    /// all three.
    /// </summary>
    public class CacheThreshold
    {
        /// <summary>
        /// Default constructor of CacheThreshold
        /// </summary>
        public CacheThreshold()
        {
            this.Size = 0;
            this.Time = new TimeSpan();
            this.DiskCapacity = 0;
        }

        /// <summary>
        /// Constructor CacheThreshold with an configString.
        /// </summary>
        /// <param name="configString">The Config string</param>
        public CacheThreshold(string configString)
        {
            // A null or empty string is rejected before splitting, with a different error code
            // than a malformed one.
            if (string.IsNullOrEmpty(configString))
            {
                throw new CommonException(CommonErrorCode.ArgumentNullException);
            }

            // Expects "size;timespan;diskCapacity", for example "1024;00:30:00;2048". Fields past
            // the third are ignored.
            var args = configString.Split(new char[] {';'});
            // Split never returns null, so in practice only fewer than three fields trips this
            // check.
            if (args == null || args.Length < 3)
            {
                throw new CommonException(CommonErrorCode.CacheThresholdAttributeFormatException);                
            }

            try
            {
                // Invariant culture keeps parsing independent of the machine locale; any parse
                // failure is rewrapped with the format error code.
                this.Size = long.Parse(args[0], CultureInfo.InvariantCulture);
                this.Time = TimeSpan.Parse(args[1], CultureInfo.InvariantCulture);
                this.DiskCapacity = long.Parse(args[2], CultureInfo.InvariantCulture);
            }
            catch (Exception ex)
            {
                throw new CommonException(CommonErrorCode.CacheThresholdAttributeFormatException, ex);
            }
        }

        /// <summary>
        /// Size threshold
        /// </summary>
        public long Size
        {
            get;
            set;
        }

        /// <summary>
        /// Timespan of requests
        /// </summary>
        public TimeSpan Time
        {
            get;
            set;
        }

        /// <summary>
        /// DiskCapacity
        /// </summary>
        public long DiskCapacity
        {
            get;
            set;
        }
    }

    /// <summary>
    /// CacheThresholdComparer class. This class used to compare the Size of two CacheThreshold.
    /// </summary>
    public class CacheThresholdComparer : IComparer<CacheThreshold>
    {
        /// <summary>
        /// Compares objects x and y. 
        /// </summary>
        /// <returns>
        /// Negative integer if x is less than y, is 0 if x equals y, or is greater than integer 0.
        /// </returns>
        /// <param name="y">Another object to compare to x. </param>
        /// <param name="x">One object to compare to y.</param>
        public int Compare(CacheThreshold x, CacheThreshold y)
        {
            // Orders by Size only. The subtraction can overflow for extreme longs of opposite
            // sign, and null arguments throw.
            return Math.Sign(x.Size - y.Size);
        }
    }
}
