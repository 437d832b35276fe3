using TalleRex.EnterpriseServer.Base.Azure;
using TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceHealth;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using TalleRex.Providers.Base.Virtualization.Config;
using Xunit;

namespace TalleRex.Tests.WebPortalServerMapper;

public class MapperModelRulesTests
{
    [Fact]
    public void Agreement_policy_reads_back_what_its_formats_write()
    {
        var date = new DateTime(2026, 3, 1, 8, 30, 0, DateTimeKind.Utc);
        var settings = new UserSettings();
        settings[UserSettings.CLOUD_AGREEMENT_LIMIT_OF_SHOW] = "3";
        settings[UserSettings.CLOUD_AGREEMENT_MINIMUM_SIGNATURES_DATE] = AgreementPolicy.MinimumSignaturesDateFormat(date);
        settings[UserSettings.CLOUD_AGREEMENT_POLICY_SEND_ACCEPTANCE_TO_ADMIN] = "1";
        settings[UserSettings.CLOUD_AGREEMENT_POLICY_AGREEMENT_PDF] = AgreementPolicy.UserAgreementDataFormat([1, 2, 3]);

        var policy = new AgreementPolicy(settings);

        Assert.Equal(3, policy.LimitOfShow);
        Assert.Equal(date, policy.MinimumSignaturesDate);
        Assert.True(policy.SendAcceptanceToAdmin);
        Assert.Equal(new byte[] { 1, 2, 3 }, policy.UserAgreementData);
    }

    [Fact]
    public void Agreement_policy_missing_keys_read_as_defaults()
    {
        var policy = new AgreementPolicy(new UserSettings());

        Assert.Equal(0, policy.LimitOfShowTime);
        Assert.Null(policy.MinimumSignaturesDate);
        Assert.False(policy.SendAcceptanceToAdmin);
        Assert.Null(policy.UserAgreementData);
    }

    [Fact]
    public void Config_file_reads_back_the_library_items_it_writes()
    {
        var xml = new ConfigFile([new LibraryItem { Id = "w2022", Name = "Windows Server 2022", ProcessVolume = 1 }]).Xml;

        var item = Assert.Single(new ConfigFile(xml).LibraryItems);

        Assert.Equal("w2022", item.Id);
        Assert.Equal("Windows Server 2022", item.Name);
        Assert.Equal(1, item.ProcessVolume);
        Assert.Empty(new ConfigFile((string)null).LibraryItems);
    }

    [Fact]
    public void Service_level_ids_skip_non_numbers_and_repeats()
    {
        Assert.Equal([4, 7], DeviceAutoDeepDivePolicy.ParseServiceLevelIds("4, x,7,4,"));
        Assert.Empty(DeviceAutoDeepDivePolicy.ParseServiceLevelIds(null));
    }

    [Fact]
    public void Clamped_policy_has_no_negative_counts()
    {
        var clamped = new DeviceAutoDeepDivePolicy { Enabled = true, CooldownHours = -5, MaxPerHourPlatform = 100 }.Clamped();

        Assert.True(clamped.Enabled);
        Assert.Equal(0, clamped.CooldownHours);
        Assert.Equal(100, clamped.MaxPerHourPlatform);
    }

    [Fact]
    public void Item_value_is_converted_and_missing_value_is_default()
    {
        var site = new ServiceProviderItem();
        site.Properties["WmSvcAvailable"] = "True";
        site.Properties["WmSvcServicePort"] = "8172";

        Assert.True(site.GetValue<bool>("WmSvcAvailable"));
        Assert.Equal("8172", site.GetValue<string>("WmSvcServicePort"));
        Assert.False(site.GetValue<bool>("WmSvcSiteEnabled"));
    }

    [Fact]
    public void Risk_text_is_the_member_name_or_the_text_as_read()
    {
        var parsed = new EnumParsedValueModel<RiskyUserRiskLevelEnum> { EnumValue = default(RiskyUserRiskLevelEnum), Value = "x" };
        var unknown = new EnumParsedValueModel<RiskyUserRiskLevelEnum> { EnumValue = null, Value = "somethingNew" };

        Assert.Equal(default(RiskyUserRiskLevelEnum).ToString(), RiskyUsersAndSignInsHelper.FormatRiskyUserRiskLevelEnum(parsed));
        Assert.Equal("somethingNew", RiskyUsersAndSignInsHelper.FormatRiskyUserRiskLevelEnum(unknown));
    }
}
