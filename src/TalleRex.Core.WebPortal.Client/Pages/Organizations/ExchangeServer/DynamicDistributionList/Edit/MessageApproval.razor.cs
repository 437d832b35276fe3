/*
 * Edits the message-approval settings of a dynamic distribution group: loads them for the given
 * Identity, lets moderators and moderation-bypass senders be edited as separate lists, and sends
 * the model back through the controller as a background action. The lists are copies, so edits
 * reach _model only when PopulateModel writes them back as arrays; SubmitAsync sends _model as it
 * stands.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.DynamicDistributionGroups;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.DynamicDistributionList.Edit;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/organizations/exchange-server/dynamic-distribution-list/approval")]
public partial class MessageApproval : EditBase
{
    private MessageApprovalUi? _model;
    private List<ExchangeAccountUi>? _moderatorAccounts;
    private List<ExchangeAccountUi>? _senderAccounts;

    /// <summary>
    /// Moderators may be contacts, mailboxes, rooms or equipment; unlike the sender options below,
    /// distribution lists are not enabled.
    /// </summary>
    private readonly ExchangeAccountOptions _moderatorOptions = new()
    { Contacts = true, Mailboxes = true, Rooms = true, Equipments = true };
    private readonly ExchangeAccountOptions _senderOptions = new()
    { DistributionLists = true, Contacts = true, Mailboxes = true, Rooms = true, Equipments = true };

    protected override async Task InitializeAsync()
    {
        // Without an Identity nothing is loaded, and _model and both lists stay null.
        if (Identity is not null)
        {
            _model = await Controller.GetMessageApproval(OrgItemId, Identity);
            // ToList copies the model's arrays so the pickers edit their own lists; a null array
            // becomes an empty list.
            _moderatorAccounts = _model.ModeratedBy != null ? _model.ModeratedBy.ToList() : new List<ExchangeAccountUi>();
            _senderAccounts = _model.BypassModerationFromSendersOrMembers != null ? _model.BypassModerationFromSendersOrMembers.ToList() : new List<ExchangeAccountUi>();
        }
    }

    private void PopulateModel()
    {
        // A null list is written as an empty array, so the model never receives null for either
        // field.
        _model!.ModeratedBy = _moderatorAccounts != null ? _moderatorAccounts.ToArray() : Array.Empty<ExchangeAccountUi>();
        _model.BypassModerationFromSendersOrMembers = _senderAccounts != null ? _senderAccounts.ToArray() : Array.Empty<ExchangeAccountUi>();
    }

    private async Task SubmitAsync()
    {
        try
        {
            // The update runs with localized start, success and error texts; any exception
            // escaping RunActionAsync is shown as a toast instead of propagating.
            await BackgroundActions.RunActionAsync(async () =>
                {
                    await Controller.UpdateMessageApproval(OrgItemId, _model!);
                },
                LocalizationHelper.Localize(this, "Init.Approval") ,
                LocalizationHelper.Localize(this, "Success.Approval") ,
                LocalizationHelper.Localize(this, "Error.Approval") );
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
    }
}
