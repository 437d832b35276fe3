/*
 * Office update channels numbered 1 to 5, with None as 0.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps.Microsoft365;
public enum OfficeSuiteUpdateChannelUi
{
    None = 0,
    Current = 1,
    Deferred = 2,
    FirstReleaseCurrent = 3,
    FirstReleaseDeferred = 4,
    MonthlyEnterprise = 5
}
