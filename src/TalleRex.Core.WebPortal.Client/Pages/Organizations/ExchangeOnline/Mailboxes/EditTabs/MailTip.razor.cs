/*
 * Loads a mailbox's MailTip settings into a form model when page data is prepared, and sends the
 * edited model back to be saved on submit. It uses OrgItemId, Name, the controller and SubmitAsync
 * from EditBase, and a null Name is sent as an empty string.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.Mailboxes.EditTabs;

[Authorize]
[Layout(typeof(MainLayout))]
public partial class MailTip : EditBase
{
    private ExchangeOnlineMailboxMailTipsUi? _model;

    protected override Tabs? Tab => Tabs.MailTip;

    protected override async Task PrepareData()
    {
        var mailboxMailTip = await ExchangeOnlineMailboxController.GetExchangeOnlineMailboxMailTip(OrgItemId, Name ?? string.Empty);
        _model = mailboxMailTip;
    }

    private Task HandleSubmit()
    {
        // Submitting before PrepareData has filled the model does nothing.
        if (_model is null)
        {
            return Task.CompletedTask;
        }

        // The local copy lets the lambda keep the non-null model checked above, even if the field
        // is reassigned later.
        var model = _model;
        return SubmitAsync(() => ExchangeOnlineMailboxController.SaveExchangeOnlineMailboxTip(OrgItemId, Name ?? string.Empty, model));
    }
}
