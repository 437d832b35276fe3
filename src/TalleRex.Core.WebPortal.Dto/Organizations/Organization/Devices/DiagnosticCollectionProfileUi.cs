/*
 * Diagnostic collection profiles numbered 0 to 2, with AgentLogs as the default.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

public enum DiagnosticCollectionProfileUi
{
    AgentLogs = 0,
    Standard = 1,
    Full = 2
}
