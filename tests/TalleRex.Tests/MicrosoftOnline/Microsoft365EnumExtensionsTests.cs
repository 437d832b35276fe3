using TalleRex.Core.Providers.MicrosoftOnline.Intune.Helpers;
using TalleRex.Providers.Base.Intune.Configs.Microsoft365;

namespace TalleRex.Tests.MicrosoftOnline;

public class Microsoft365EnumExtensionsTests
{
    [Theory]
    [InlineData(OfficeSuiteUpdateChannel.MonthlyEnterprise, "monthlyEnterprise")]
    [InlineData(OfficeSuiteUpdateChannel.None, "none")]
    public void UpdateChannel_IsGraphsValue(OfficeSuiteUpdateChannel channel, string expected)
    {
        Assert.Equal(expected, channel.ToApiString());
    }

    [Fact]
    public void UnsetFileFormat_FallsBackToOpenXml()
    {
        Assert.Equal("officeOpenXMLFormat", OfficeSuiteDefaultFileFormat.NotConfigured.ToApiString());
        Assert.Equal("officeOpenDocumentFormat", OfficeSuiteDefaultFileFormat.OfficeOpenDocumentFormat.ToApiString());
    }
}
