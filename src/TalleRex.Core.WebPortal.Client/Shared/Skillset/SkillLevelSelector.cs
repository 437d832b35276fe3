/*
 * Picks skill levels through a Select2 control: initialization runs the base setup, sets a
 * placeholder that depends on whether several levels can be chosen, then calls Reload, and
 * FormatText supplies each level's display text.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Dto.Settings.SkillsetDefinitions;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Shared.Skillset
{
    public partial class SkillLevelSelector : Select2Base<Select2Item, SkillLevelUi>
    {
        [Parameter]
        public bool IncludeNoneLevel { get; set; }

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();

            // Placeholder text depends on Multiple, so it is set after base initialization has
            // applied the parameters.
            InnerPlaceHolder = this.Localize(Multiple ? "SkillsNames" : "SkillName");
            // Reload runs after the placeholder is set, at the end of initialization.
            Reload();
        }

        /// <summary>
        /// The display text comes from the level's own Localize call, not from a fixed resource
        /// key.
        /// </summary>
        public string FormatText(SkillLevelUi level)
        {
            return level.Localize();
        }
    }
}
