/*
 * Offers certifications as choices in a Select2-based picker. On first initialization it localizes
 * the placeholder according to Multiple. When no Certifications are passed, it fetches them for
 * UserId from the skillset definitions controller. Reload then turns the certifications into
 * items, both after init and on every parameter set, so a changed disabled-id list takes effect.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Settings.SkillsetDefinitions;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.SkillsetDefinitionsPolicy.Components
{
    public class CertificationSelector : Select2Base<Select2Item, string>
    {
        [Parameter]
        public CertificationUi[] Certifications { get; set; } = System.Array.Empty<CertificationUi>();

        [Inject]
        private ISkillsetDefinitionsController SkillsetDefinitionsController { get; set; }

        [Parameter]
        public int? UserId { get; set; }

        [Parameter]
        public IEnumerable<int> DisabledCertificationIds { get; set; }

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();

            InnerPlaceHolder = LocalizationHelper.Localize(this, Multiple ? "Certifications" : "Certification");

            // UserId must have a value whenever this branch runs, because UserId.Value on a null
            // int? throws InvalidOperationException.
            if (Certifications == null || Certifications.Length == 0)
            {
                Certifications = await GetAllCertifications();
            }

            Reload();
        }

        protected override async Task OnParametersSetAsync()
        {
            await base.OnParametersSetAsync();
            Reload();
        }

        public void Reload()
        {
            // A null DisabledCertificationIds disables nothing. Disabled certifications still
            // appear in the list, only marked Disabled. Items carry the id as their string value
            // and are sorted by display text.
            var disabled = DisabledCertificationIds ?? System.Array.Empty<int>();

            InnerItems = Certifications
                        .ToList()
                        .Select(o => new Select2Item
                        {
                            Text = FormatText(o),
                            Value = o.Id.ToString(),
                            Disabled = disabled.Contains(o.Id)
                        })
                        .OrderBy(x => x.Text)
                        .ToArray();
        }

        private async Task<CertificationUi[]> GetAllCertifications()
        {
            return await SkillsetDefinitionsController.GetCertifications(UserId.Value);
        }

        public string FormatText(CertificationUi item)
        {
            // For example, Code "C1" with Name "Basics" gives "C1 - Basics", and a null Code with
            // an empty Name gives "Unknown".
            var text = item.Code ?? "Unknown";
            if (!string.IsNullOrEmpty(item.Name))
            {
                text += $" - {item.Name}";
            }
            return text;
        }
    }
}
