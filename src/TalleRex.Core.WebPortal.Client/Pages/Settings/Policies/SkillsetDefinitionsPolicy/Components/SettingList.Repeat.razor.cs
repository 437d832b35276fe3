/*
 * Declares the SettingList component's dependencies: a skillset definitions controller injected by
 * the container, and a user id set by the parent component.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Settings.SkillsetDefinitions;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.SkillsetDefinitionsPolicy.Components;

public partial class SettingList : ComponentBase
{
    /// <summary>
    /// Declared nullable, so code using the controller has to handle it being null.
    /// </summary>
    [Inject]
    public ISkillsetDefinitionsController? SkillsetDefinitionsController { get; set; }
    [Parameter]
    public int UserId { get; set; }
}
