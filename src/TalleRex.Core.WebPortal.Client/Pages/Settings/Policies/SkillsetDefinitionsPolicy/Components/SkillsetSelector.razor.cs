/*
 * Shows skillset definitions in a Select2 dropdown. On initialization it sets a localized
 * placeholder, singular or plural depending on Multiple, and fetches the skillsets for UserId from
 * the controller if none were passed in. It then calls Reload, which turns each skillset into an
 * item. Callers that change Skillsets or DisabledSkillsetIds must call Reload again.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Settings.SkillsetDefinitions;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.SkillsetDefinitionsPolicy.Components
{
    public class SkillsetSelector : Select2Base<Select2Item, string>
    {
        [Inject] ISkillsetDefinitionsController SkillsetDefinitionsController { get; set; } = null!;
        [Parameter] public int? UserId { get; set; }
        [Parameter] public IEnumerable<int>? DisabledSkillsetIds { get; set; }
        [Parameter] public SkillsetDefinitionSettingsUi[]? Skillsets { get; set; } = [];

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();

            InnerPlaceHolder = LocalizationHelper.Localize<SkillsetSelector>(this, Multiple ? "Skilsets" : "Skilset");

            // An empty array also triggers the fetch, so UserId must then be set.
            if (Skillsets == null || Skillsets.Length == 0)
            {
                Skillsets = await GetAllSkillsets();
            }

            Reload();
        }

        public void Reload()
        {
            IEnumerable<int> disabled = DisabledSkillsetIds ?? [];

            // Each item's value is the skillset Id as a string, it is disabled when its Id is in
            // DisabledSkillsetIds, and the list is sorted by display text.
            InnerItems = (from o in Skillsets!.ToList()
                          select new Select2Item
                          {
                              Text = FormatText(o),
                              Value = o.Id.ToString(),
                              Disabled = disabled.Contains(o.Id)
                          }).ToArray()
                .OrderBy(x => x.Text)
                .ToArray();
        }

        private async Task<SkillsetDefinitionSettingsUi[]> GetAllSkillsets()
        {
            return await SkillsetDefinitionsController.GetSkillsetDefinitions(UserId!.Value);
        }


        public string FormatText(SkillsetDefinitionSettingsUi item)
        {
            // For example, Name "Welding" with Description "MIG" gives "Welding - MIG", and a null
            // Name with no Description gives "Unknown".
            var text = item.Name ?? "Unknown";

            if (!string.IsNullOrEmpty(item.Description))
            {
                text += $" - {item.Description}";
            }

            return text;
        }
    }
}
