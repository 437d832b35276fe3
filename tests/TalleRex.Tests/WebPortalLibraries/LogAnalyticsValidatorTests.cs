using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Validators.Organizations.Organization.Device;

namespace TalleRex.Tests.WebPortalLibraries;

public class LogAnalyticsValidatorTests
{
    [Fact]
    public void Workspace_NeedsAPrimaryKeyUnlessTheStoredOneIsKept()
    {
        var validator = new AzureLogAnalyticsWorkspaceUiValidator();
        Assert.Equal("PrimaryKey", Assert.Single(validator.Validate(new AzureLogAnalyticsWorkspaceUi()).Errors).PropertyName);
        Assert.True(validator.Validate(new AzureLogAnalyticsWorkspaceUi { UseExistingPrimaryKey = true }).IsValid);
    }

    [Theory]
    [InlineData("dcr-windows_01", true)]
    [InlineData("", false)]
    [InlineData("dcr windows", false)]
    [InlineData("aaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaa", false)]
    public void DataCollectionRule_NameIsLettersDigitsDashesAndUnderscores(string name, bool valid)
    {
        Assert.Equal(valid, new DataCollectionRuleValidator().Validate(new DataCollectionRuleUi { Name = name }).IsValid);
    }
}
