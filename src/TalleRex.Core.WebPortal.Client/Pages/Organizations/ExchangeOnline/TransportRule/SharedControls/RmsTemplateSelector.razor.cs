/*
 * Fills a Select2 dropdown with the RMS templates of the organization item given by OrgItemId,
 * loaded once at initialization. It can put a "None" entry first, and each template becomes an
 * item whose value is its Identity and whose text is its Name.
 */
namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.TransportRule.SharedControls
{
    using System.Linq;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Components;
    using TalleRex.Core.WebPortal.Components.FormControls.Select2;
    using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;

    public class RmsTemplateSelector : Select2Base<Select2Item, string>
    {
        [Inject]
        public IExchangeOnlineSharedController SharedController { get; set; } = default!;

        [Parameter] public int OrgItemId { get; set; }
        [Parameter] public bool Archiving { get; set; }
        [Parameter] public bool AddNone { get; set; }

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            // Chooses the multiple-selection or single-selection placeholder text from the
            // Multiple setting.
            InnerPlaceHolder = Multiple ? WebPortal.Shared.Helpers.LocalizationHelper.Localize<RmsTemplateSelector>(this, "PlaceHolder.Multiple") : WebPortal.Shared.Helpers.LocalizationHelper.Localize<RmsTemplateSelector>(this, "PlaceHolder.One");

            var items = (await SharedController.GetExchangeOnlineRmsTemplate(OrgItemId));

            if (AddNone)
            {
                // The "None" entry goes first and carries an empty Identity, so choosing it yields
                // an empty string value.
                items = items.Prepend(new()
                {
                    Identity = string.Empty,
                    Name = WebPortal.Shared.Helpers.LocalizationHelper.Localize<RmsTemplateSelector>(this, "Label.None")
                }).ToArray();
            }

            // Identity becomes the stored value and Name becomes the visible text.
            InnerItems = items.Select(x => new Select2Item
            {
                Value = x.Identity,
                Text = x.Name
            }).ToArray();
        }
    }
}
