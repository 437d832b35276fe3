/*
 * Lifecycle states of a diagnostic bundle, with Pending as the default 0.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

public enum DiagnosticBundleStatusUi
{
    Pending = 0,
    Available = 1,
    Failed = 2,
    Expired = 3
}
