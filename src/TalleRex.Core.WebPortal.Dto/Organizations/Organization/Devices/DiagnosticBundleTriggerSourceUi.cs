/*
 * How a diagnostic bundle was started: Manual, the default 0, or Automatic (1).
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

public enum DiagnosticBundleTriggerSourceUi
{
    Manual = 0,
    Automatic = 1
}
