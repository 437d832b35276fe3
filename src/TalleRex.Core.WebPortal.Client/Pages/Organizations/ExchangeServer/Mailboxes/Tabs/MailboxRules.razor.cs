/*
 * Drives a mailbox tab that lists the rule instances attached to a mailbox and lets the user
 * attach organization rules, create or edit custom rules, and delete, reorder, enable or disable
 * selected rows. `InitializeRules` loads the organization's rules, the mailbox's rule instances
 * and the message classifications, then builds the dropdown and select lists from them. The editor
 * shares three fields: `_rulesEditorShown`, `_identity` and `_mailboxRuleModel`. `ShowRuleEditor`
 * or `EditRule` must set those fields before `SaveRule` runs. Bulk actions read the table's
 * current selection and hand the controller call to `DoAction` with localized progress and success
 * messages.
 */
#pragma warning disable CA1416

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.GlobalMailboxRules.Components;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.MailboxRules;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.Mailboxes.Tabs;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/organizations/exchange-server/mailboxes/rules")]
public partial class MailboxRules : EditMailboxBase
{
    #region Fields

    /// <summary>
    /// Holds the identity of the rule instance open in the editor. `EditRule` sets it and
    /// `ShowRuleEditor` clears it to null, so `SaveRule` updates when it is set and creates when it
    /// is null.
    /// </summary>
    private string? _identity;
    private bool _rulesEditorShown;
    private ExchangeMailboxRuleInstanceUi[] _rules = [];
    private ExchangeMailboxRuleInstanceUi[] _selectedRules = [];
    private List<ExchangeMailboxRuleUi> _allRules = [];
    private Select2Item[] _classifications = [];
    /// <summary>
    /// Holds the add-rule dropdown choices, built from `_allRules` after template-backed rules are
    /// removed.
    /// </summary>
    private DropdownItem<int>[] _rulesItems = null!;
    private int _selectedRuleId;
    private ExchangeMailboxRuleUi _mailboxRuleModel = new();
    private SimpleTable<ExchangeMailboxRuleInstanceUi> _table = null!;

    #endregion

    [Inject]
    private IMailboxRulesController RulesController { get; set; } = null!;

    protected override async Task InitializeAsync()
    {
        try
        {
            // A load failure becomes a toast instead of an exception, so the page still renders
            // with whatever fields were assigned before the failing call.
            await InitializeRules();
        }
        catch (System.Exception exception)
        {
            await ErrorHelper.ToastError(Js, exception);
        }
    }

    private async Task InitializeRules()
    {
        _selectedRules = [];

        var rules = await RulesController.GetExchangeMailboxRules(OrgItemId);
        _allRules = rules.ToList();

        var rulesInstance = await MailboxController.GetMailboxAssociatedRules(MailboxId);
        _rules = rulesInstance;

        // Removes the organization rule that each template-flagged instance came from, matched by
        // `MailboxRuleId`, so that rule is not offered again. For example, with organization rules
        // 1, 2 and 3 and a template instance of rule 2, the dropdown offers only 1 and 3.
        foreach (var rule in _rules)
        {
            if (rule.IsFromTemplate)
                _allRules.Remove(_allRules.First(o => o.MailboxRuleId == rule.MailboxRuleId));
        }

        _rulesItems = _allRules.Select(x =>
            new DropdownItem<int>(x.MailboxRuleId, x.MailboxRuleName ?? string.Empty)).ToArray();

        // Preselects the first choice only when one exists. With no choices, `_selectedRuleId`
        // keeps its earlier value, and `AddRule`'s lookup against the empty list returns early.
        if (_rulesItems.Any())
        {
            _selectedRuleId = _rulesItems[0].Key;
        }

        var classifications = await MailboxController.GetMessageClassifications(OrgItemId);
        _classifications = classifications.Select(x =>
            new Select2Item(x.Identity ?? string.Empty, x.DisplayName ?? string.Empty)).ToArray();

        // Resets the editor model so a reload does not leave an earlier rule's values in the form.
        _mailboxRuleModel = new();
    }

    private async Task SaveRule(ExchangeMailboxRuleUi mailboxRule)
    {
        try
        {
            await using var spinner = await JsHelper.ShowSpinner(Js);
            // Picks the update or the create call from `_identity` when the save runs, so the mode
            // follows whichever of `EditRule` or `ShowRuleEditor` ran last.
            var action = _identity != null
                ? new Func<Task>(async () => await MailboxController.UpdateRuleInstance(MailboxId, _identity, mailboxRule))
                : new Func<Task>(async () => await MailboxController.CreateRuleInstance(MailboxId, mailboxRule));
            var initMessage = _identity != null ? this.Localize("Init.UpdateRule") : this.Localize("Init.CreateRule");
            var successMessage = _identity != null ? this.Localize("Success.UpdateRule") : this.Localize("Success.CreateRule");
            await BackgroundActions.RunActionAsync(action, initMessage, successMessage, "");
            await JsHelper.ToastSuccess(Js);
            // This line runs only after a successful save. On an exception the catch skips it, so
            // the editor stays open with the user's input.
            _rulesEditorShown = false;
        }
        catch (System.Exception exception)
        {
            await ErrorHelper.ToastError(Js, exception);
        }
    }

    private void OnCancel()
    {
        _rulesEditorShown = false;
    }

    private async Task AddRule()
    {
        // Finds the dropdown's current id among the selectable rules. When there is no match,
        // nothing is sent to the controller.
        var selectedRule = Array.Find(_allRules.ToArray(), x => x.MailboxRuleId == _selectedRuleId);
        if (selectedRule == null)
            return;

        await DoAction(
            async () => await MailboxController.AssociateMailboxRules(MailboxId, [selectedRule.MailboxRuleId]),
            this.Localize("Init.AssociateRule"),
            this.Localize("Success.AssociateRule")
        );
    }

    private void ShowRuleEditor()
    {
        _identity = null;
        _mailboxRuleModel = new();
        _rulesEditorShown = true;
    }

    private async Task DeleteRules()
    {
        // Reads the identities straight from the table's live selection rather than from
        // `_selectedRules`.
        var selectedRules = _table.Selected.Select(x => x.Identity).ToArray();

        await DoAction(
            async () => await MailboxController.DissociateMailboxRules(MailboxId, selectedRules),
            this.Localize("Init.DissociateRule"),
            this.Localize("Success.DissociateRule")
        );
    }

    private async Task MoveUpRule()
    {
        // Moves only the first selected row one position. The `true` argument requests an upward
        // move, and `MoveDownRule` passes `false` for the opposite direction.
        await DoAction(
            async () => await MailboxController.MoveRule(MailboxId, _table.Selected[0].Identity ?? string.Empty, true),
            this.Localize("Init.MoveUp"),
            this.Localize("Success.MoveUp")
        );
    }

    private async Task MoveDownRule()
    {
        await DoAction(
            async () =>
                await MailboxController.MoveRule(MailboxId, _table.Selected[0].Identity ?? string.Empty, false),
            this.Localize("Init.MoveDown"),
            this.Localize("Success.MoveDown")
        );
    }

    private async Task EnableRules()
    {
        // Sends every selected row's identity in one call, with null identities sent as empty
        // strings.
        await DoAction(
            async () => await MailboxController.EnableRules(MailboxId,
                _table.Selected.Select(x => x.Identity ?? string.Empty).ToArray()),
            this.Localize("Init.Enable"),
            this.Localize("Success.Enable")
        );
    }

    private async Task DisableRules()
    {
        await DoAction(
            async () => await MailboxController.DisableRules(MailboxId,
                _table.Selected.Select(x => x.Identity ?? string.Empty).ToArray()),
            this.Localize("Init.Disable"),
            this.Localize("Success.Disable")
        );
    }

    private async Task EditRule(ExchangeMailboxRuleInstanceUi mailboxRule)
    {
        try
        {
            if (mailboxRule.Identity != null)
            {
                // Shows the loading state while the full rule is fetched, because the table row
                // lacks the editable fields.
                IsLoading = true;
                _identity = mailboxRule.Identity;
                _mailboxRuleModel = await MailboxController.GetRuleInstance(MailboxId, mailboxRule.Identity);
                _rulesEditorShown = true;
            }
        }
        catch (System.Exception exception)
        {
            await ErrorHelper.ToastError(Js, exception);
        }

        // Clears the loading flag after the try/catch so it resets on success, on failure, and
        // when the row had no identity.
        IsLoading = false;
    }

    private void SelectionChanged(ExchangeMailboxRuleInstanceUi[] selection)
    {
        // Keeps `_selectedRules` in step with the table's selection callback. `InitializeRules`
        // empties it on every reload.
        _selectedRules = selection;
    }
}
