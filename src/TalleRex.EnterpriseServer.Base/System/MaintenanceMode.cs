namespace TalleRex.EnterpriseServer.Base.System;

/// <summary>
/// Whether the portal is in maintenance mode (esSystem.GetMaintenanceMode / SetMaintenanceMode).
/// Callers name each state two ways: Off is Disabled, Maintenance is Enabled.
/// </summary>
public enum MaintenanceMode
{
    Disabled = 0,
    Enabled = 1,
    Off = Disabled,
    Maintenance = Enabled
}
