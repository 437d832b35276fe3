namespace TalleRex.EnterpriseServer.Base.System;

/// <summary>
/// Whether the portal is in maintenance mode (esSystem.GetMaintenanceMode / SetMaintenanceMode).
/// Callers name each state more than one way: Off is Disabled; Maintenance and On (the WebPortal's MaintenanceModeUi) are Enabled.
/// </summary>
public enum MaintenanceMode
{
    Disabled = 0,
    Enabled = 1,
    Off = Disabled,
    Maintenance = Enabled,
    On = Enabled
}
