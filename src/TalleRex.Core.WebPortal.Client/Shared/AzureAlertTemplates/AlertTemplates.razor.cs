/*
 * Backs a Blazor component that lists Azure alert templates for one user and organization item and
 * lets the user delete templates, import alert rules from Azure and push a template's rules to
 * Azure. The UserId and OrganizationItemId parameters are copied into _filter each time parameters
 * are set. Every action calls the server through IMicrosoftOnlineSharedController and reports
 * progress and results through JS spinners and toasts. After a successful change, the table is
 * reloaded.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.MicrosoftOnline;
using TalleRex.Core.WebPortal.Dto.MicrosoftOnline;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.AlertTemplates;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Shared.AzureAlertTemplates;

public partial class AlertTemplates : ComponentBase
{
    [Parameter]
    public int UserId { get; set; }
    
    [Parameter]
    public int OrganizationItemId { get; set; }
    
    [Parameter]
    public Control Control { get; set; }
    
    [CascadingParameter]
    private BackgroundActions BackgroundActions { get; set; } = null!;
    
    [Inject]
    protected IMicrosoftOnlineSharedController MicrosoftOnlineSharedController { get; set; } = null!;
    
    [Inject]
    protected IJSRuntime Js { get; set; } = null!;

    /// <summary>
    /// Created once and never replaced; only its UserId and ItemId are refreshed when parameters
    /// change.
    /// </summary>
    private readonly AlertTemplatesFilter _filter = new();
    private SimpleTable<AlertTemplateRow> _table = default!;
    private AlertRuleForm _alertRuleForm = default!;
    private TemplateForm _templateForm = default!;

    /// <summary>
    /// Runs on every parameter update, so _filter always carries the current UserId and
    /// OrganizationItemId.
    /// </summary>
    protected override void OnParametersSet()
    {
        base.OnParametersSet();
        _filter.UserId = UserId;
        _filter.ItemId = OrganizationItemId;
    }

    private async Task OpenTemplateModal(int id)
    {
        await _templateForm.Open(id);
    }

    private async Task Delete(int id, string? azureRuleId, string? templateName)
    {
        // The && short-circuits: for an id of 0 or less no dialog is shown, confirmed is false and
        // the method returns. A null template name falls back to the localized "UnnamedTemplate"
        // text.
        var confirmed = id > 0 && await JsHelper.Confirm(
            Js,
            LocalizationHelper.LocalizeFormat<AlertTemplates>(this, "DeleteTemplateConfirmation", templateName ?? LocalizationHelper.Localize<AlertTemplates>(this, "UnnamedTemplate")),
            "brilalin-trash"
        );
        
        if (confirmed == false)
            return;
        
        try
        {
            // Only templates that carry an Azure rule id are checked. They can be deleted only
            // when their publishing state is Deactivated; any other state shows a warning and
            // stops.
            if (!string.IsNullOrEmpty(azureRuleId))
            {
                var publishingResult = await MicrosoftOnlineSharedController.CheckPublishingOfAzureAlertTemplate(UserId, OrganizationItemId, id, false);
                if (publishingResult.PublishingType != PublishingTypeUi.Deactivated)
                {
                    await JsHelper.ToastWarning(
                        Js,
                        LocalizationHelper.Localize<AlertTemplates>(this, "DeleteImportedTemplateBlocked"),
                        timeout: 5000
                    );
                    
                    return;
                }
            }
            
            await MicrosoftOnlineSharedController.DeleteAzureAlertTemplate(UserId, id);
            await JsHelper.ToastSuccess(
                Js,
                LocalizationHelper.Localize<AlertTemplates>(this, "DeleteTemplateSuccess"),
                timeout: 5000
            );
            
            await ReloadTable();
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(
                Js,
                e,
                LocalizationHelper.Localize<AlertTemplates>(this, "DeleteTemplateFailure"),
                5000
            );
        }
    }

    /// <summary>
    /// True only when the template belongs to the current user and that user's id is not 1. For
    /// example, UserId 5 with template.UserId 5 gives true, while UserId 1 always gives false.
    /// </summary>
    private bool IsCustomerTemplate(AlertTemplateRow template)
    {
        return UserId == template.UserId && UserId != 1;
    }

    /// <summary>
    /// A whitespace-only rule id counts as not imported here. Delete and SyncAlertRule use
    /// IsNullOrEmpty instead, so "   " is treated as an Azure rule id there.
    /// </summary>
    private static bool IsImportedTemplate(AlertTemplateRow template)
    {
        return string.IsNullOrWhiteSpace(template.AzureRuleId) == false;
    }

    /// <summary>
    /// Outdated and DeactivatedInPolicy share the warning class, and any unlisted value gets the
    /// muted class.
    /// </summary>
    private static string GetPublishingStateClass(PublishingTypeUi publishingType)
    {
        return publishingType switch
        {
            PublishingTypeUi.Actual => "alert-template-publishing alert-template-publishing--success",
            PublishingTypeUi.Outdated => "alert-template-publishing alert-template-publishing--warning",
            PublishingTypeUi.Deactivated => "alert-template-publishing alert-template-publishing--danger",
            PublishingTypeUi.DeactivatedInPolicy => "alert-template-publishing alert-template-publishing--warning",
            _ => "alert-template-publishing alert-template-publishing--muted"
        };
    }

    private static string GetPublishingStateIcon(PublishingTypeUi publishingType)
    {
        return publishingType switch
        {
            PublishingTypeUi.Actual => "brilalin-check",
            PublishingTypeUi.Outdated => "brilalin-bell-attention",
            PublishingTypeUi.Deactivated => "brilalin-trash",
            PublishingTypeUi.DeactivatedInPolicy => "brilalin-lock",
            _ => "brilalin-cross"
        };
    }

    /// <summary>
    /// ReloadTable sits outside the using block, so the spinner is closed before the reload. On
    /// failure the early return leaves the table as it was.
    /// </summary>
    private async Task ImportFromAzure()
    {
        await using (var spinner = await JsHelper.ShowSpinner(Js, LocalizationHelper.Localize<AlertTemplates>(this, "ImportFromAzureInProgress")))
        {
            try
            {
                // The success text depends on the length of the returned changes array: 0 gives
                // the "no changes" text, while 3 formats the "changes" text with 3.
                await BackgroundActions.RunActionAsync(
                    () => MicrosoftOnlineSharedController.SyncAlertRulesFromAzure(OrganizationItemId),
                    initMessage: LocalizationHelper.Localize<AlertTemplates>(this, "ImportFromAzureInProgress"),
                    successMessage: changes => changes.Length == 0
                        ? LocalizationHelper.Localize<AlertTemplates>(this, "ImportFromAzureNoChanges")
                        : LocalizationHelper.LocalizeFormat<AlertTemplates>(this, "ImportFromAzureChanges", changes.Length),
                    errorMessagePrefix: LocalizationHelper.Localize<AlertTemplates>(this, "ImportFromAzureFailure")
                );
            }
            catch (Exception)
            {
                return;
            }
        }

        await ReloadTable();
    }
    
    /// <summary>
    /// Picks a target in a fixed order: an existing Azure rule id first, then a given resource
    /// group, then whatever the server reports. It opens the alert rule form when no usable group
    /// is found.
    /// </summary>
    private async Task SyncAlertRule(int templateId, string? resourceGroup, string? azureRuleId)
    {
        await using var spinner = await JsHelper.ShowSpinner(Js);
        try
        {
            if (string.IsNullOrEmpty(azureRuleId) == false)
            {
                // An existing rule id wins over any resource group, which is passed as an empty
                // string.
                await CreateOrUpdateAlertRules(templateId, string.Empty);
                return;
            }

            if (string.IsNullOrEmpty(resourceGroup) == false)
            {
                // A group that is not found among the organization item's groups opens the form
                // prefilled with that name instead of syncing.
                var resourceGroupExists = await ResourceGroupExists(resourceGroup);
                if (resourceGroupExists == false)
                {
                    await _alertRuleForm.Open(templateId, resourceGroup);
                    return;
                }

                await CreateOrUpdateAlertRules(templateId, resourceGroup);
                return;
            }
            
            // With neither a rule id nor a group, the server's answer decides. A returned group is
            // used, or an Actual state with no group syncs with an empty group; otherwise the form
            // opens with no group.
            var result = await MicrosoftOnlineSharedController.CheckPublishingOfAzureAlertTemplate(UserId, OrganizationItemId, templateId, true);
            if (string.IsNullOrEmpty(result.ResourceGroup) == false
                || result.PublishingType.Equals(PublishingTypeUi.Actual))
            {
                await CreateOrUpdateAlertRules(templateId, result.ResourceGroup ?? string.Empty);
                return;
            }
                
            await _alertRuleForm.Open(templateId, null);
        }
        catch (Exception e)
        {
            // CreateOrUpdateAlertRules catches its own errors, so this catch sees failures from
            // the publishing check, the group lookup and opening the form.
            await ErrorHelper.ToastError(Js, e, null, 5000);
        }
    }

    private async Task<bool> ResourceGroupExists(string resourceGroup)
    {
        // Fetches the full group list from the server on every call; the match ignores case.
        var resourceGroups = await MicrosoftOnlineSharedController.GetAzureResourceGroups(OrganizationItemId);
        return resourceGroups.Any(g => string.Equals(g.Name, resourceGroup, StringComparison.OrdinalIgnoreCase));
    }

    private async Task ReloadTable()
    {
        await _table?.Reload(true)!;
    }
    
    /// <summary>
    /// The spinner covers only the server call and closes before the toast. On failure the method
    /// returns without reloading the table.
    /// </summary>
    private async Task CreateOrUpdateAlertRules(int templateId, string resourceGroup)
    {
        try
        {
            await using (var spinner = await JsHelper.ShowSpinner(Js, LocalizationHelper.Localize<AlertTemplates>(this, "SyncingAlertRule")))
            {
                await MicrosoftOnlineSharedController.CreateOrUpdateAzureAlertRules(OrganizationItemId, resourceGroup, string.Empty, templateId);
            }
            await JsHelper.ToastSuccess(
                Js,
                LocalizationHelper.Localize<AlertTemplates>(this, "RuleAddSuccess"),
                timeout: 5000
            );
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(
                Js,
                e,
                LocalizationHelper.Localize<AlertTemplates>(this, "RuleAddFailure"),
                5000
            );
            return;
        }

        await ReloadTable();
    }
}
