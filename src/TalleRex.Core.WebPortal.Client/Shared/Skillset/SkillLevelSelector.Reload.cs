// Written from its callers (CertificationSkillsetsSelector, the selector's own start) after the other skill set selectors' Reload.
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Dto.Settings.SkillsetDefinitions;

namespace TalleRex.Core.WebPortal.Client.Shared.Skillset
{
    public partial class SkillLevelSelector
    {
        /// <summary>
        /// Lists every skill level in its enum order; None is offered only when IncludeNoneLevel is set.
        /// </summary>
        public void Reload()
        {
            InnerItems = Enum.GetValues<SkillLevelUi>()
                .Where(level => IncludeNoneLevel || level != SkillLevelUi.None)
                .Select(level => new Select2Item
                {
                    Text = FormatText(level),
                    Value = level.ToString()
                })
                .ToArray();
        }
    }
}
