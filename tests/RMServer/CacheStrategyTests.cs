/*
 * Tests CacheStrategy.TryClearFile, which decides for one cached file whether to delete it from
 * its size, last access time, the free disk space and whether its name is an id held in
 * ItemsInUse. Each threshold pairs a size with an age; the first part uses two thresholds, 100
 * bytes with one hour and 1000 bytes with one day.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Pritatro.Common.CommonConfigFiles;
using Pritatro.Common.CommonEntity;
using Pritatro.Common.RMServer;
using Xunit;

namespace Pritatro.Tests.RMServer
{
    public class CacheStrategyTests
    {
        [Fact]
        public void CacheIsClearedBySizeAgeAndFreeDisk()
        {
            var dir = Path.Combine(Path.GetTempPath(), "PritatroCache-" + Guid.NewGuid());
            Directory.CreateDirectory(dir);
            // Writes a zero-filled file of the given size and backdates its last access time by
            // age.
            FileInfo File_(string name, int size, TimeSpan age)
            {
                var path = Path.Combine(dir, name);
                File.WriteAllBytes(path, new byte[size]);
                File.SetLastAccessTime(path, DateTime.Now - age);
                return new FileInfo(path);
            }

            var config = new AppConfiguration();
            config.CacheThresholds = new List<CacheThreshold>
            {
                new CacheThreshold { Size = 100, Time = TimeSpan.FromHours(1) },
                new CacheThreshold { Size = 1000, Time = TimeSpan.FromDays(1) },
            };
            // By the assertions below: 50 bytes two hours old exceeds the 100-byte threshold's
            // hour and is deleted; newSmall is kept at age zero; 500 bytes two hours old is under
            // the 1000-byte threshold's day; 5000 bytes is over both sizes and is kept though ten
            // days old.
            var oldSmall = File_("oldSmall", 50, TimeSpan.FromHours(2));
            var newSmall = File_("newSmall", 50, TimeSpan.Zero);
            var oldMedium = File_("oldMedium", 500, TimeSpan.FromHours(2));
            var oldLarge = File_("oldLarge", 5000, TimeSpan.FromDays(10));
            var inUseId = Guid.NewGuid().ToString();
            // Same size and age as oldSmall, but named by an id held in use, so it survives.
            var inUse = File_(inUseId, 50, TimeSpan.FromHours(2));
            var group = new Group();
            group.Items.Add(new Item { Id = inUseId });
            ItemsInUse.Instance.Apply(group);

            var strategy = new CacheStrategy(dir);
            foreach (var file in new[] { oldSmall, newSmall, oldMedium, oldLarge, inUse })
            {
                strategy.TryClearFile(file, config);
            }
            // Releases the group so the id no longer counts as in use for later runs.
            ItemsInUse.Instance.Release(group);

            Assert.False(File.Exists(oldSmall.FullName));
            Assert.True(File.Exists(newSmall.FullName));
            Assert.True(File.Exists(oldMedium.FullName));
            Assert.True(File.Exists(oldLarge.FullName));
            Assert.True(File.Exists(inUse.FullName));

            // Free disk at or under a threshold's capacity clears its files whatever their age.
            config.CacheThresholds = new List<CacheThreshold> { new CacheThreshold { Size = 100, Time = TimeSpan.FromDays(365), DiskCapacity = long.MaxValue } };
            new CacheStrategy(dir).TryClearFile(newSmall, config);
            Assert.False(File.Exists(newSmall.FullName));
        }
    }
}
