using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.JSInterop;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.GlobalMailboxRules.Components;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.MailboxRules;
using TalleRex.Core.WebPortal.Shared;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using System.Runtime.CompilerServices;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.Mailboxes.EditTabs;

[Authorize]
[Route("/organizations/exchange-online/mailboxes/rules")]
[Layout(typeof(MainLayout))]
public partial class Rules : EditBase
{
    [Inject]
    public IMailboxRulesController MailboxRulesController { get; set; } = default!;
    private SubmitButtonsPanel _buttonsPanel = default!;
    private SimpleTable<ExchangeOnlineMailboxRuleInstanceUi> _table = default!;

    private bool _isUpdating;
    private bool _saveAndExit;
    private bool _isRuleFormShow;
    private Select2Item[] _classifications = default!;
    private ExchangeMailboxRuleUi _mailboxRuleModel = default!;
    private ExchangeOnlineMailboxRuleInstanceUi[] _rules = [];
    private IReadOnlyList<DropdownSelectorItem<int>> _rulesDropdownItems = [];
    private List<ExchangeMailboxRuleUi> _allRules = [];
    private int _selectedRule;
    private string? _identity;
    protected override Tabs? Tab => Tabs.Rules;

    /// <summary>
    /// Reference comparison, so this is true only when exactly one row is selected and that row is
    /// the same object as the first element of _rules, not merely an equal rule.
    /// </summary>
    private bool IsFirstSelected => _table?.Selected.Count == 1 && _rules.Length != 0 && ReferenceEquals(_rules[0], _table.Selected[0]);

    /// <summary>
    /// Same check as IsFirstSelected, but against the last element of _rules.
    /// </summary>
    private bool IsLastSelected => _table?.Selected.Count == 1 && _rules.Length != 0 && ReferenceEquals(_rules[_rules.Length - 1], _table.Selected[0]);


    /// <summary>
    /// Rebuilds all page data: the organization's rules, the rules already associated with this
    /// mailbox, the dropdown of rules that can still be added, and the message classifications.
    /// </summary>
    protected override async Task PrepareData()
    {
        ExchangeMailboxRuleUi[] exchangeRules = await MailboxRulesController.GetExchangeMailboxRules(OrgItemId);
        // A mutable copy is needed because associated rules are removed from it below, leaving
        // only rules that can still be added.
        _allRules = exchangeRules.ToList();

        ExchangeOnlineMailboxRuleInstanceUi[] exchangeOnlineRules = await ExchangeOnlineMailboxController.GetExchangeOnlineMailboxAssociatedRules(AccountId);
        _rules = exchangeOnlineRules;

        // Matching is by name, ignoring case; for example, an associated rule named "Spam" removes
        // an organization rule named "SPAM". Rules with an empty or null name never match, so they
        // stay available. Array.Find returns the first match, so each associated rule removes at
        // most one entry.
        foreach (ExchangeOnlineMailboxRuleInstanceUi rule in _rules)
        {
            var match = Array.Find(_allRules.ToArray(), r => !string.IsNullOrEmpty(r.MailboxRuleName) &&
                                                             r.MailboxRuleName.Equals(rule.MailboxRuleName, StringComparison.InvariantCultureIgnoreCase));
            if (match != null)
            {
                _allRules.Remove(match);
            }
        }

        _rulesDropdownItems = _allRules
                              .Select(x => new DropdownSelectorItem<int>(x.MailboxRuleId, x.MailboxRuleName ?? string.Empty))
                              .ToArray();

        // When no rules remain, _selectedRule keeps whatever value it had, and AddItem then finds
        // no match and does nothing.
        if (_rulesDropdownItems.Any())
        {
            _selectedRule = _rulesDropdownItems[0].Key;
        }

        // Classifications with a null identity or display name become items with empty strings
        // rather than being dropped.
        MailboxrRuleMessageClassificationUi[] messageClassification = await MailboxRulesController.GetExchangeOnlineMessageClassification(OrgItemId);
        _classifications = messageClassification.Select(x => new Select2Item(x.Identity ?? string.Empty, x.DisplayName ?? string.Empty)).ToArray();
    }

    private async Task Save()
    {
        // Navigation back to the mailbox list is requested first, and the success toast is still
        // shown afterwards.
        if (_saveAndExit)
        {
            NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.SpaceExchangeServer_EoMailboxes, packageId: PackageId, orgItemId: OrgItemId));
        }

        await JsHelper.ToastSuccess(Js);
    }

    /// <summary>
    /// Creates a rule when _identity is empty and updates the rule with that identity otherwise;
    /// errors are shown as a toast instead of propagating.
    /// </summary>
    private async Task OnSave(ExchangeMailboxRuleUi model)
    {
        try
        {
            await using (await JsHelper.ShowSpinner(Js))
            {
                if (string.IsNullOrEmpty(_identity))
                {
                    await MailboxRulesController.CreateExchangeOnlineMailboxRuleInstance(AccountId, model);
                    // Only the create path reloads the page data, so that a new rule shows up; an
                    // update leaves the loaded lists as they are.
                    await PrepareData();
                }
                else
                {
                    await MailboxRulesController.UpdateExchangeOnlineMailboxRuleInstance(AccountId, _identity, model);
                }
                await JsHelper.ToastSuccess(Js);
                // Reached only when the call succeeds; on an exception the form stays open with
                // the entered values.
                _isRuleFormShow = false;
            }
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
    }

    private void RuleFormShow()
    {
        // Clearing the identity makes the next OnSave create a new rule rather than update one.
        _identity = null;
        _mailboxRuleModel = new ExchangeMailboxRuleUi();
        _isRuleFormShow = true;
    }

    private async Task EditRule(string? id)
    {
        try
        {
            IsLoading = true;
            _identity = id;
            // A null id is sent as an empty string. The form opens only if loading succeeds.
            _mailboxRuleModel = await MailboxRulesController.GetExchangeOnlineMailboxRuleInstance(AccountId, id ?? string.Empty);
            _isRuleFormShow = true;
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            // The loading flag is reset whether or not loading the rule failed.
            IsLoading = false;
        }
    }

    private void OnCancel()
    {
        _isRuleFormShow = false;
    }

    private async Task AddItem()
    {
        // Looks up the dropdown choice by MailboxRuleId among the rules not yet associated; if
        // nothing matches, no request is sent.
        var selectedRule = _allRules.FirstOrDefault(x => x.MailboxRuleId == _selectedRule);
        if (selectedRule != null)
        {
            await DoAction(async () =>
            {
                await MailboxRulesController.AssociateExchangeOnlineMailboxRules(AccountId, [
                    new ExchangeOnlineAssociateMailboxRuleModelUi()
                    {
                        MailboxRuleId = selectedRule.MailboxRuleId,
                        IsExchangeGlobalRule = !selectedRule.ItemId.HasValue,
                    }
                ]);
            });
        }
    }

    private async Task DeleteItem(object arg)
    {
        if (_table?.Selected != null)
        {
            // The identities are captured before DoAction runs, and null identities are sent as
            // empty strings.
            string[] selectedItems = _table.Selected.Select(x => x.Identity ?? string.Empty).ToArray();
            await DoAction(async () =>
            {
                await MailboxRulesController.DissociateExchangeOnlineMailboxRules(AccountId, selectedItems);
            });
        }
    }

    private async Task MoveUp()
    {
        await DoAction(async () =>
        {
            // The first selected row is the one moved, with true meaning up; MoveDown passes
            // false.
            await MailboxRulesController.MoveExchangeOnlineMailboxRule(AccountId, _table?.Selected[0].Identity, true);
        });
    }

    private async Task MoveDown()
    {
        await DoAction(async () =>
        {
            await MailboxRulesController.MoveExchangeOnlineMailboxRule(AccountId, _table?.Selected[0].Identity, false);
        });
    }

    private async Task Enable()
    {
        if (_table?.Selected != null)
        {
            await DoAction(async () =>
            {
                // Enable and Disable apply to every selected row, with null identities sent as
                // empty strings.
                await MailboxRulesController.EnableMailboxRules(AccountId, _table.Selected.Select(x => x.Identity ?? string.Empty).ToArray());
            });
        }
    }

    private async Task Disable()
    {
        if (_table?.Selected != null)
        {
            await DoAction(async () =>
            {
                await MailboxRulesController.DisableMailboxRules(AccountId, _table.Selected.Select(x => x.Identity ?? string.Empty).ToArray());
            });
        }
    }

    /// <summary>
    /// Shared runner for table actions: inside the table's loading state it runs the action, shows
    /// a success toast, reloads the page data and then redraws the table. An exception at any of
    /// these steps ends the sequence and is shown as an error toast. If the action succeeds but the
    /// reload fails, the success toast has already been shown.
    /// </summary>
    private async Task DoAction(Func<Task> action)
    {
        try
        {
            await _table.ShowLoading(async () =>
            {
                await action.Invoke();
                await JsHelper.ToastSuccess(Js);
                await PrepareData();
                await _table.Reload();
            });
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
    }
}
