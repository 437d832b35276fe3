/*
 * Fills a dropdown with the organization's email signatures for an optional account. It can add a
 * "None" entry with id 0 and a first entry with a null value meaning "use the organization
 * default". The label of that default entry names the signature the organization settings point
 * to, either for new mail or for replies. When asked, it preselects the first signature and raises
 * both SelectedValueChanged and SignatureChanged. A selection the user makes is forwarded through
 * SignatureChanged.
 */
#nullable enable
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Shared.Mail;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.Mailboxes.SharedControls;

public class MailboxSignatureSelector : DropdownSelectorBase<int?>
{
    [Inject]
    protected IOrganizationSharedController Controller { get; set; } = null!;

    [Inject]
    protected IOrganizationSignatureController SignatureController { get; set; } = null!;

    [Parameter]
    public int OrgItemId { get; set; }

    [Parameter]
    public int? AccountId { get; set; }

    [Parameter]
    public bool AddNone { get; set; }

    [Parameter]
    public bool SelectFirstByDefault { get; set; }

    [Parameter]
    public EventCallback<int?> SignatureChanged { get; set; }

    [Parameter]
    public bool AddUseOrgDefault { get; set; }

    /// <summary>
    /// When true the "use org default" label shows the reply signature name
    /// instead of the new-mail signature name.
    /// </summary>
    [Parameter]
    public bool UseOrgDefaultForReply { get; set; }

    protected override async Task LoadAsync()
    {
        EmailSignatureUi[] signatures = await Controller.GetOrganizationEmailSignatures(OrgItemId, AccountId);

        string noneLabel = LocalizationHelper.Localize(this, "Label.None");

        if (AddNone)
            signatures = [..signatures.Prepend(new EmailSignatureUi { ID = 0, Name = noneLabel })];

        var items = signatures.Select(x => new DropdownSelectorItem<int?>(x.ID, x.Name)).ToList();

        if (AddUseOrgDefault)
        {
            EmailSignatureSettingsUi? settings = await SignatureController.GetEmailSignatureSettings(OrgItemId);
            // Missing settings give a null id, and the label then shows the None text.
            int? orgDefaultId = UseOrgDefaultForReply ? settings?.ReplySignatureId : settings?.SignatureId;

            // Ids of zero or below, or an id not in the fetched list, fall back to the None label.
            // For example, ReplySignatureId 5 with UseOrgDefaultForReply shows the name of
            // signature 5 when it is listed.
            string orgDefaultName = orgDefaultId is > 0
                ? signatures.FirstOrDefault(s => s.ID == orgDefaultId)?.Name ?? noneLabel
                : noneLabel;

            // Inserted at index 0, so it comes before the "None" entry too. Its null value is what
            // the parent receives when this entry is picked.
            items.Insert(0, new DropdownSelectorItem<int?>(null, LocalizationHelper.LocalizeFormat(this, "Label.UseOrgDefault", orgDefaultName)));
        }

        Items = items.ToArray();

        // Preselect the first signature if nothing is selected yet
        if (!SelectFirstByDefault || AddUseOrgDefault || Multiple || SelectedValue != null || signatures.Length == 0)
            return;

        // Preselection is skipped when AddUseOrgDefault is set, because null already means "use
        // org default". With AddNone, signatures[0] is the None entry, so 0 is preselected.
        SelectedValue = signatures[0].ID;
        await SelectedValueChanged.InvokeAsync(SelectedValue);
        // Both callbacks are raised, so the parent learns of the preselection as it would learn of
        // a user's choice.
        if (SignatureChanged.HasDelegate)
            await SignatureChanged.InvokeAsync(SelectedValue);
    }

    protected override async Task OnSelectionAppliedAsync(int?[] values)
    {
        // An empty selection gives null from FirstOrDefault. In multi-select mode only the first
        // value is forwarded.
        if (SignatureChanged.HasDelegate)
            await SignatureChanged.InvokeAsync(values.FirstOrDefault());
    }
}
