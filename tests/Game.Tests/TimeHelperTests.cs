/*
 * Checks duration formatting as hours:minutes:seconds and in Chinese day, hour, minute and second
 * units, and the round trip between Unix seconds and DateTime.
 */
using Xunit;

public class TimeHelperTests
{
    [Fact]
    public void FormatsDurationsAndConvertsUnixTimes()
    {
        // 90061 = 86400 + 3600 + 60 + 1; GetString does not fold the day into its own field,
        // giving 25 hours, while the Chinese form splits out 1天.
        Assert.Equal("25:01:01", TimeHelper.GetString(90061));
        Assert.Equal("00:02:05", TimeHelper.GetString(125));
        Assert.Equal("1天1时1分1秒", TimeHelper.GetStringToChinese(90061));
        Assert.Equal("0天0时2分5秒", TimeHelper.GetStringToChinese(125));

        DateTime time = TimeHelper.GetTime(1400000000L);
        // Two Unix times 86400 seconds apart convert to DateTimes exactly one day apart.
        Assert.Equal(TimeSpan.FromDays(1), TimeHelper.GetTime(1400086400L) - time);
        Assert.Equal(1400000000L, TimeHelper.ConvertDateTimeInt(time));
    }
}
