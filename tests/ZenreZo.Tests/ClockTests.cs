/*
 * Checks that ClockByUpdate adds up the seconds passed to Update, that it ignores updates once
 * stopped, and that TimeStruct.IsLessThan orders two times.
 */
using Xunit;
using ZenreZo.Utility;

namespace ZenreZo.Tests
{
    // The level clock (CampaignPlayGameScreen) and the best times compared with IsLessThan.
    public class ClockTests
    {
        [Fact]
        public void ClockCountsMinutesAndStopsWhenStopped()
        {
            var clock = new ClockByUpdate();
            for (int i = 0; i < 123; i++) clock.Update(0.5f);
            // 123 updates of 0.5 seconds make 61.5 seconds, shown as one minute and 1.5 seconds.
            Assert.Equal("0:01:01.5", clock.Time.ToString());

            clock.Stop();
            clock.Update(5f);
            Assert.Equal("0:01:01.5", clock.Time.ToString());

            var best = new TimeStruct { Minutes = 1, Seconds = 2 };
            Assert.True(clock.Time.IsLessThan(best));
            Assert.False(best.IsLessThan(clock.Time));
        }
    }
}
