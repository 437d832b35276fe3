/*
 * Applies or removes email security for the mailboxes the parent passes in, using one batch call.
 * A spinner shows during the call and a toast afterwards. The parent switches security on or off
 * by calling SetEmailSecurity with true or false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Shared.Mail;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.Mailboxes.TableActions;

public partial class SecurityMailboxAction
{
    [Parameter]
    public int OrgItemId { get; set; }

    [Parameter, EditorRequired]
    public IEnumerable<EOMailboxRow> SelectedItems { get; set; }

    [Inject]
    private IJSRuntime Js { get; set; }

    [Inject]
    private IStringLocalizer<SecurityMailboxAction> Loc { get; set; }

    [Inject]
    private IEmailSecurityController EmailSecurityController { get; set; }

    /// <summary>
    /// The enabled flag chooses both the spinner title and the state sent. Each selected row is
    /// reduced to its user principal name, and the trailing true is passed to the controller
    /// unchanged.
    /// </summary>
    public async Task SetEmailSecurity(bool enabled)
    {
        var title = enabled ? Loc["EnableSpinnerTitle"] : Loc["DisableSpinnerTitle"];
        var spinner = await JsHelper.ShowSpinner(Js, title);
        // Failures are caught here and shown as a toast; OnActionSelected still resets the dropdown
        // in its finally block.
        try
        {
            await EmailSecurityController.SetEmailSecurityForMultipleUsers(OrgItemId,
                SelectedItems.Select(mailbox => mailbox.UserPrincipalName).ToArray(), enabled, true);
            // The info toast appears only after the call returns without throwing.
            await JsHelper.ToastInfo(Js, Loc["InfoMessage"]);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            // The spinner is disposed only when ShowSpinner returned one, on success and failure
            // alike.
            if (spinner != null)
                await spinner.DisposeAsync();
        }
    }
}
