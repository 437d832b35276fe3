namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

/// <summary>
/// The members of the Enterprise Server's DevicePropertyFilter, in its order, which the server's mappers convert by name.
/// </summary>
public enum DevicePropertyFilterUi
{
    AllowAllV4Network,
    AllowAllV6Network,
    FriendlyName,
    None,
    AzureAdMigrationStatus,
    Domain,
    ExtensionsStatus,
    ExternalIpV4,
    ExternalIpV6,
    LocationAware,
    PolicyComplianceState,
    ReportingErrorsExists,
}
