/*
 * Dropdown of Exchange disclaimers for one organization item: LoadAsync fetches the disclaimers
 * for OrgItemId, puts a localized None entry with id 0 in front and turns each into an item keyed
 * by its id, and an applied selection is reported through DisclaimerChanged.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Shared
{
    public class DisclaimerSelector : DropdownSelectorBase<int?>
    {
        [Inject] protected IExchangeServerMailboxController MailboxController { get; set; } = null!;
        [Parameter] public int OrgItemId { get; set; }
        [Parameter] public EventCallback<int?> DisclaimerChanged { get; set; }

        protected override async Task LoadAsync()
        {
            var disclaimers = await MailboxController.GetDisclaimers(OrgItemId);
            // Prepending keeps None as the first option, and its key 0 is what the parent receives
            // when None is chosen.
            disclaimers = disclaimers
                .Prepend(new ExchangeDisclaimerUi
                {
                    ExchangeDisclaimerId = 0,
                    DisclaimerName = LocalizationHelper.Localize<DisclaimerSelector>(this, "Label.None")
                })
                .ToArray();

            Items = disclaimers
                .Select(x => new DropdownSelectorItem<int?>(x.ExchangeDisclaimerId ?? default, x.DisclaimerName))
                .ToArray();
        }

        protected override async Task OnSelectionAppliedAsync(int?[] values)
        {
            if (DisclaimerChanged.HasDelegate)
            {
                // FirstOrDefault passes null when no value is applied, and only the first of
                // several values reaches the callback.
                await DisclaimerChanged.InvokeAsync(values.FirstOrDefault());
            }
        }
    }
}
