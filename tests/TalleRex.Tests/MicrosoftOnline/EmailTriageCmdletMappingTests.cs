using System.Management.Automation;
using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline;

namespace TalleRex.Tests.MicrosoftOnline;

public class EmailTriageCmdletMappingTests
{
    private static PSObject Item(params (string Name, object Value)[] properties)
    {
        var item = new PSObject();
        foreach (var (name, value) in properties)
            item.Properties.Add(new PSNoteProperty(name, value));
        return item;
    }

    [Fact]
    public void ToQuarantinePolicy_TakesPermissionsFromTheRenderedText_AndTheTypeGivenWhenTheCmdletHasNone()
    {
        var policy = EmailTriageCmdletMapping.ToQuarantinePolicy(Item(
            ("Identity", "p1"), ("Name", "Strict"), ("ESNEnabled", "True"),
            ("EndUserQuarantinePermissions", "PermissionToRelease : True\nPermissionToPreview : true\nPermissionToDelete : False"),
            ("EndUserQuarantinePermissionsValue", 255)), EmailTriageCmdletMapping.PolicyTag);

        Assert.Equal(4 | 2, policy.EndUserQuarantinePermissionsValue);
        Assert.Equal(EmailTriageCmdletMapping.PolicyTag, policy.PolicyType);
        Assert.True(policy.EsnEnabled);
    }

    [Fact]
    public void ToQuarantinePolicy_FallsBackToTheNumericValue_WhenTheTextHasNoPermissionLines()
    {
        var policy = EmailTriageCmdletMapping.ToQuarantinePolicy(Item(
            ("QuarantinePolicyType", "GlobalQuarantinePolicy"), ("EndUserQuarantinePermissions", "none"),
            ("EndUserQuarantinePermissionsValue", "27")), EmailTriageCmdletMapping.PolicyTag);

        Assert.Equal(27, policy.EndUserQuarantinePermissionsValue);
        Assert.Equal("GlobalQuarantinePolicy", policy.PolicyType);
        Assert.False(policy.EsnEnabled);
    }

    [Fact]
    public void ParsePermissionFlags_AllFalseLinesGiveZero_NotNull()
    {
        Assert.Equal(0, EmailTriageCmdletMapping.ParsePermissionFlags("PermissionToRelease : False"));
    }

    [Fact]
    public void ToTenantAllowBlockListItem_HasNoExpiration_WithoutDateOrPositiveRemoveAfter()
    {
        var item = EmailTriageCmdletMapping.ToTenantAllowBlockListItem(Item(
            ("Value", "contoso.example"), ("Action", "Block"), ("RemoveAfter", "0")), "Sender");

        Assert.True(item.NoExpiration);
        Assert.Null(item.RemoveAfter);
        Assert.Equal("Sender", item.ListType);
    }

    [Fact]
    public void ToTenantAllowBlockListItem_KeepsRemoveAfter_AndThenExpires()
    {
        var item = EmailTriageCmdletMapping.ToTenantAllowBlockListItem(Item(("RemoveAfter", "45")), "Url");

        Assert.Equal(45, item.RemoveAfter);
        Assert.False(item.NoExpiration);
    }

    [Fact]
    public void Date_LabelsUnspecifiedTimesUtcWithoutShifting_AndReadsTextAsUtc()
    {
        var unspecified = EmailTriageCmdletMapping.Date(Item(("d", new DateTime(2026, 3, 1, 10, 0, 0))), "d");
        var text = EmailTriageCmdletMapping.Date(Item(("d", "2026-03-01 10:00")), "d");

        Assert.Equal(new DateTime(2026, 3, 1, 10, 0, 0, DateTimeKind.Utc), unspecified);
        Assert.Equal(DateTimeKind.Utc, unspecified!.Value.Kind);
        Assert.Equal(new DateTime(2026, 3, 1, 10, 0, 0, DateTimeKind.Utc), text);
        Assert.Null(EmailTriageCmdletMapping.Date(Item(("d", "not a date")), "d"));
    }
}
