/*
 * Fills a Select2 dropdown with the message classifications of the organization item given by
 * OrgItemId, loaded once at initialization through the mailbox rules controller. It can put a
 * "None" entry first, and each entry maps its Identity to the value and its DisplayName, not a
 * Name, to the text.
 */
namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.TransportRule.SharedControls
{
    using System.Linq;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Components;
    using TalleRex.Core.WebPortal.Components.FormControls.Select2;
    using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;

    public class MessageClassificationSelector : Select2Base<Select2Item, string>
    {
        [Inject]
        public IMailboxRulesController MailboxRulesController { get; set; } = default!;

        [Parameter] public int OrgItemId { get; set; }
        [Parameter] public bool Archiving { get; set; }
        [Parameter] public bool AddNone { get; set; }
        
        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            // Chooses the multiple-selection or single-selection placeholder text from the
            // Multiple setting.
            InnerPlaceHolder = Multiple ? WebPortal.Shared.Helpers.LocalizationHelper.Localize<MessageClassificationSelector>(this, "PlaceHolder.Multiple") : WebPortal.Shared.Helpers.LocalizationHelper.Localize<MessageClassificationSelector>(this, "PlaceHolder.One");
            var items = (await MailboxRulesController.GetExchangeOnlineMessageClassification(OrgItemId));

            if (AddNone)
            {
                // The "None" entry goes first and carries an empty Identity, so choosing it yields
                // an empty string value.
                items = items.Prepend(new()
                {
                    Identity = string.Empty,
                    DisplayName = WebPortal.Shared.Helpers.LocalizationHelper.Localize<MessageClassificationSelector>(this, "Label.None")
                }).ToArray();
            }

            // Identity becomes the stored value and DisplayName becomes the visible text.
            InnerItems = items.Select(x => new Select2Item
            {
                Value = x.Identity,
                Text = x.DisplayName
            }).ToArray();
        }
    }
}
