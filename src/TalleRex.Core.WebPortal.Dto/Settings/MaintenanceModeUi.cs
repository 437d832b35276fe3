/*
 * Maintenance mode: Off (0), Starting (1) or On (2).
 */
namespace TalleRex.Core.WebPortal.Dto.Settings;
public enum MaintenanceModeUi
{
    Off = 0, Starting, On
}
