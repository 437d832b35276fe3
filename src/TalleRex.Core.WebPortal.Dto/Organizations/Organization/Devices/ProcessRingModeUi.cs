/*
 * Process ring modes: Off (0), On (1) and ByHealthBand (2).
 */
using TalleRex.Core.WebPortal.Validators.Attributes;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

public enum ProcessRingModeUi
{
    Off = 0,
    On,
    ByHealthBand,
}
