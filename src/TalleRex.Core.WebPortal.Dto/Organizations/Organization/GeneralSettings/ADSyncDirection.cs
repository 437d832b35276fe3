/*
 * AD sync direction: panel as master (0), remote AD as master (1) or Bidirectional (2).
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.GeneralSettings;

public enum ADSyncDirection
{
    PanelIsMaster = 0,
    RemoteADIsMaster = 1,
    Bidirectional = 2
}
