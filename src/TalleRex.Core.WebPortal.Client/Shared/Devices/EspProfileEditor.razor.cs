/*
 * Code-behind for an editor component whose parent must supply the IntuneEspProfileUi it works on.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.Intune;

namespace TalleRex.Core.WebPortal.Client.Shared.Devices;

public partial class EspProfileEditor : ComponentBase
{
    [Parameter, EditorRequired] public IntuneEspProfileUi Profile { get; set; } = null!;
}
