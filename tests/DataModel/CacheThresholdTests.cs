/*
 * Builds cache threshold levels from "size;time;capacity" strings, sorts them with
 * CacheThresholdComparer, and checks that each field lands in Size, Time and DiskCapacity. It also
 * checks that a null string or a malformed string is refused with a CommonException carrying a
 * specific error code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pritatro.Common.CommonEntity;
using Pritatro.Common.CustomException;
using Xunit;

namespace Pritatro.Tests.DataModel
{
    public class CacheThresholdTests
    {
        [Fact]
        public void Levels_parse_and_sort_by_size_as_the_settings_load_them()
        {
            // As ConfigManager.ConvertCacheThresholds: parse each level, then sort by size.
            var levels = new[] { "4096;1.00:00:00;100", "1024;00:30:00;2048", "2048;02:00:00;500" }
                .Select(s => new CacheThreshold(s)).ToList();
            // Sorting by size turns the given order 4096, 1024, 2048 into 1024, 2048, 4096, so the
            // first entry is the "1024;00:30:00;2048" level.
            levels.Sort(new CacheThresholdComparer());

            Assert.Equal(new long[] { 1024, 2048, 4096 }, levels.Select(l => l.Size));
            Assert.Equal(TimeSpan.FromMinutes(30), levels[0].Time);
            Assert.Equal(2048, levels[0].DiskCapacity);
            // "1.00:00:00" is in TimeSpan's d.hh:mm:ss form, which is one day. After the sort, it
            // belongs to the largest level.
            Assert.Equal(TimeSpan.FromDays(1), levels[2].Time);
        }

        [Theory]
        [InlineData(null, CommonErrorCode.ArgumentNullException)]
        [InlineData("1024;00:30:00", CommonErrorCode.CacheThresholdAttributeFormatException)]
        [InlineData("big;00:30:00;2048", CommonErrorCode.CacheThresholdAttributeFormatException)]
        public void A_bad_level_is_refused_with_its_error_code(string config, CommonErrorCode expected)
        {
            // A null string gives the argument code. A string with only two fields, or with a size
            // that is not a number, gives the format code.
            var ex = Assert.Throws<CommonException>(() => new CacheThreshold(config));
            Assert.Equal(expected, ex.ErrorCode);
        }
    }
}
