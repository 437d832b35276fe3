/*
 * Loads the email options of a dynamic distribution list into an in-memory model, lets the user
 * add addresses, delete non-primary ones and mark one as primary, then sends the whole model back
 * on submit. The table's selection arrives through OnSelectionChanged into _selected, which drives
 * SetPrimary, Delete and the two disabled checks for their buttons. Edits change
 * _model.EmailAddresses and reload the table; nothing reaches the server until SubmitAsync.
 */
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.DistributionList.SharedControls;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.DynamicDistributionGroups;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.DynamicDistributionList.Edit;

[Authorize]
[Route("/organizations/exchange-online/dynamic-distribution-list/email")]
[Layout(typeof(Client.Shared.MainLayout))]
public partial class EmailOptions : EditBase
{
    private ExchangeOnlineEmailOptionsUi? _model;
    private EOEmailAdressEditor? _emailEditor;
    private ISimpleTable? _table;
    private ExchangeOnlineEmailAddressUi[] _selected = [];

    protected override async Task InitializeAsync()
    {
        // Without an Identity, _model stays null, and SetPrimary and Delete then leave the
        // addresses alone.
        if (Identity != null)
        {
            _model = await Controller.GetEmailOptions(OrgItemId, Identity);
        }
    }


    private async Task SetPrimary()
    {
        if (_selected.Length != 1)
        {
            await JsHelper.ToastWarning(Js, LocalizationHelper.Localize<EmailOptions>(this, "Warning.SetPrimary"));
            return;
        }

        if (_model?.EmailAddresses != null && _model.EmailAddresses.Any())
        {
            foreach (ExchangeOnlineEmailAddressUi item in _model.EmailAddresses)
            {
                // The single selected item gets the primary flag and every other address loses it.
                item.IsPrimary = _selected.Contains(item);
            }
            _table?.Reload(true);
        }
    }

    private void Delete()
    {
        if (_model?.EmailAddresses != null && _model.EmailAddresses.Any())
        {
            // Primary addresses are dropped from the selection before Except, so the primary
            // survives; selecting the primary and two others removes only those two.
            _model.EmailAddresses = [.. _model.EmailAddresses.Except(_selected.Where(a => !a.IsPrimary))];
        }
        _table?.Reload(true);
        StateHasChanged();
    }

    private void OnSelectionChanged(ExchangeOnlineEmailAddressUi[] selectedItems)
    {
        _selected = selectedItems;
    }

    private async Task AppendEmailAddress()
    {
        if (_emailEditor != null)
        {
            if (string.IsNullOrEmpty(_emailEditor.Email.AccountName))
            {
                await JsHelper.ToastWarning(Js, LocalizationHelper.Localize<EmailOptions>(this, "Warning.EmailEmpty"));
                return;
            }

            // New addresses are added as non-primary; if EmailAddresses is null, the
            // null-conditional Append leaves it null.
            _model!.EmailAddresses = _model.EmailAddresses?.Append(new ExchangeOnlineEmailAddressUi { EmailAddress = _emailEditor.Email.Email, IsPrimary = false }).ToArray(); ;
            _table?.Reload(true);
            _emailEditor.Email.AccountName = string.Empty;
            StateHasChanged();
        }
    }

    private async Task SubmitAsync()
    {
        try
        {
            await BackgroundActions.RunActionAsync(async () =>
            {
                // The whole model, with primary flags and removals, goes to the server in one
                // update.
                await Controller.UpdateEmailOptions(OrgItemId, _model!);
            },
            LocalizationHelper.Localize<EmailOptions>(this, "Init.Email"),
            LocalizationHelper.Localize<EmailOptions>(this, "Success.Email"),
            LocalizationHelper.Localize<EmailOptions>(this, "Error.Email"));
        }
        catch (Exception ex)
        {
            // An exception escaping the background action is shown as a toast instead of
            // propagating.
            await Client.Helpers.ErrorHelper.ToastError(Js, ex);
        }
    }

    private bool IsPrimaryDisabled()
    {
        return _selected.Length != 1;
    }

    private bool IsDeleteDisabled()
    {
        if (_selected.Any())
        {
            // Delete stays disabled when nothing is selected or when only primary addresses are
            // selected, because Delete never removes a primary.
            return Array.TrueForAll(_selected, s => s.IsPrimary);
        }
        return true;
    }
}
