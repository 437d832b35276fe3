/*
 * Draws the Azure settings page by building its render tree in code. Everything sits inside a
 * PageContainerExt whose child content is BuildPageContent. That method shows a spinner while the
 * first load step runs, an alert with a retry button if loading failed, or, once Model is set, a
 * header, an EditForm and the save/cancel panel. BuildFormContent reads flags on Model to decide
 * which collapsible sections appear; each section body is a separate Build method handed to
 * AddSection as a RenderFragment. Every helper opens its own region, so its sequence numbers start
 * at 0 without clashing with the caller's. Edits are written straight back onto Model through
 * change callbacks, and the busy flags such as _isSaving or _isGeneratingBprt are read on each
 * render to drive spinners and disabled states.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Text.Json;
using System.Threading.Tasks;

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

using TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.Shared;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Client.Shared.Organization;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.Alert;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.DateInput;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.FormControls.TextInput;
using TalleRex.Core.WebPortal.Components.FormControls.Tooltip;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSettings;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSubscriptions;
using TalleRex.Core.WebPortal.Shared.Consts;

using EditContext = Microsoft.AspNetCore.Components.Forms.EditContext;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.AzureSettings;

public partial class AzureSettingsGeneral : ComponentBase
{
    /// <summary>
    /// Replaces markup-based rendering for the page. The container is the only root component. Page
    /// content is passed as the BuildPageContent method group, so it is built again each time the
    /// container renders its child content.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "azure-settings-page");
        builder.OpenComponent<PageContainerExt>(2);
        // The same control value is used both to identify the page and as its access-control key.
        builder.AddComponentParameter(3, "Control", Control.SpaceExchangeServer_OrganizationSettingsO365Settings);
        builder.AddComponentParameter(4, "ShowSpinner", false);
        builder.AddComponentParameter(5, "Class", "azs-page-container");
        builder.AddComponentParameter(6, "ContainerClass", "");
        builder.AddComponentParameter(7, "BodyClass", "azure-settings-body");
        builder.AddComponentParameter(8, "AccessControl", Control.SpaceExchangeServer_OrganizationSettingsO365Settings);
        // The page itself needs only View access. Saving asks for Modify separately through
        // SubmitButtonsPanel.SaveAccess further down.
        builder.AddComponentParameter(9, "Access", (AuthAccessType?)AuthAccessType.View);
        builder.AddComponentParameter(10, "GetTitle", new Func<string, string>(GetTitle));
        builder.AddComponentParameter(11, "ChildContent", (RenderFragment)BuildPageContent);
        // Keeps a reference to the rendered container in _container, so other members of the
        // component can reach it after render.
        builder.AddComponentReferenceCapture(12, value => _container = (PageContainerExt)value);
        builder.CloseComponent();
        builder.CloseElement();
    }

    /// <summary>
    /// Picks one of four states in priority order: first-step loading, load error, no model
    /// (renders nothing), or full content. The early returns mean that only one state is emitted
    /// per render. Each state uses its own range of sequence numbers (0–6, 7–16, 17 and up), so a
    /// position never reuses a number across branches.
    /// </summary>
    private void BuildPageContent(RenderTreeBuilder builder)
    {
        // While the first step loads, only the spinner is rendered. Error and model checks are not
        // reached until _isLoadingFirstStep turns false.
        if (_isLoadingFirstStep)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "azs-loading");
            builder.AddAttribute(2, "role", "status");
            builder.AddAttribute(3, "aria-live", "polite");
            builder.OpenComponent<Spinner>(4);
            builder.AddComponentParameter(5, "DisplayLabel", true);
            // The spinner label comes from _customSpinnerLabel, so the text can change between
            // loading phases without altering this markup.
            builder.AddComponentParameter(6, "CustomLabel", _customSpinnerLabel);
            builder.CloseComponent();
            builder.CloseElement();
            return;
        }

        // A null, empty or whitespace-only _loadingError counts as no error and falls through to
        // the content.
        if (!string.IsNullOrWhiteSpace(_loadingError))
        {
            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "azs-error-state");
            builder.AddAttribute(9, "role", "alert");
            builder.OpenComponent<Alert>(10);
            builder.AddComponentParameter(11, "Style", AlertStyle.Warning);
            builder.AddComponentParameter(12, "Class", "azs-error");
            // The error text is written as plain content, so any markup in it is shown as text
            // rather than parsed.
            builder.AddComponentParameter(13, "ChildContent", (RenderFragment)(alert => alert.AddContent(0, _loadingError)));
            builder.CloseComponent();
            builder.OpenElement(14, "div");
            builder.AddAttribute(15, "class", "azs-actions");
            // Passing null for isLoading and disabled leaves those Button parameters unset, so the
            // retry button always stays clickable.
            AddButton(builder, 16, ButtonStyle.Secondary, "brilalin-refresh", null, null, RetryLoading, L["Retry"]);
            builder.CloseElement();
            builder.CloseElement();
            return;
        }

        // This guard is reached only after loading has ended without an error, so a missing Model
        // here renders an empty container body rather than a spinner.
        if (Model is null)
        {
            return;
        }

        builder.OpenElement(17, "div");
        builder.AddAttribute(18, "class", "azs-content");
        // aria-busy follows _isLoading, a later loading phase separate from _isLoadingFirstStep.
        // During that phase the content stays visible and is only marked busy.
        builder.AddAttribute(19, "aria-busy", _isLoading ? "true" : "false");

        builder.OpenElement(20, "div");
        builder.AddAttribute(21, "class", "azs-header");
        builder.OpenElement(22, "div");
        builder.AddAttribute(23, "class", "azs-header-identity");
        builder.OpenElement(24, "span");
        builder.AddAttribute(25, "class", "azs-header-name");
        // Shows the localized "AzureAdSettings" text when _organization is null or its Name is
        // null.
        builder.AddContent(26, _organization?.Name ?? (string)L["AzureAdSettings"]);
        builder.CloseElement();
        builder.OpenElement(27, "span");
        builder.AddAttribute(28, "class", "azs-header-hint");
        builder.AddContent(29, (string)L["PageHint"]);
        builder.CloseElement();
        builder.CloseElement();
        // The tenant badge's class, icon and text come from computed members, so the header badge
        // changes as soon as they do.
        AddStatusPill(builder, 30, TenantBadgeClass, TenantBadgeIcon, TenantBadgeText);
        builder.CloseElement();

        // Both portal components appear only when AdminServicesVisible is set, and both receive
        // the same OrgItemId.
        if (Model.AdminServicesVisible)
        {
            builder.OpenElement(31, "div");
            builder.AddAttribute(32, "class", "azs-section azs-portals-section");
            builder.OpenElement(33, "div");
            builder.AddAttribute(34, "class", "azs-portals");
            builder.OpenComponent<O365ManagementPortal>(35);
            builder.AddComponentParameter(36, "OrgItemId", (int?)OrgItemId);
            builder.CloseComponent();
            builder.OpenComponent<AzureManagementPortal>(37);
            builder.AddComponentParameter(38, "OrgItemId", (int?)OrgItemId);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.OpenComponent<EditForm>(39);
        builder.AddComponentParameter(40, "Model", Model);
        // Implicit form submission, such as pressing Enter inside a field, is sent to
        // IgnoreImplicitSubmit rather than to Save. Saves start only from the SubmitButtonsPanel
        // callbacks below.
        builder.AddComponentParameter(41, "OnSubmit", EventCallback.Factory.Create<EditContext>(this, (Func<EditContext, Task>)IgnoreImplicitSubmit));
        // Strips ".AzureBulkToken" from validation property paths before they are matched to
        // fields. For example, "Model.AzureBulkToken.BulkToken" becomes "Model.BulkToken"; a path
        // without that exact segment passes through unchanged.
        builder.AddComponentParameter(42, "ValidationPropertyMapper", new Func<string, string>(prop => prop.Replace(".AzureBulkToken", "")));
        // The EditContext argument is ignored. The form body is always BuildFormContent, which
        // reads Model directly.
        builder.AddComponentParameter(43, "ChildContent", (RenderFragment<EditContext>)(context => BuildFormContent));
        builder.AddComponentReferenceCapture(44, value => _editForm = (EditForm)value);
        builder.CloseComponent();

        // DisplayModel receives the same Model but is passed Visible as false.
        builder.OpenComponent<DisplayModel>(45);
        builder.AddComponentParameter(46, "Model", Model);
        builder.AddComponentParameter(47, "Visible", false);
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(48, "div");
        builder.AddAttribute(49, "class", "azs-page-actions");
        builder.OpenComponent<SubmitButtonsPanel>(50);
        builder.AddComponentParameter(51, "SaveAccess", (AuthAccessType?)AuthAccessType.Modify);
        builder.AddComponentParameter(52, "ShowSaveButton", true);
        builder.AddComponentParameter(53, "ShowSaveAndExitButton", true);
        builder.AddComponentParameter(54, "ShowCancelAndExitButton", true);
        builder.AddComponentParameter(55, "SaveButtonType", ButtonType.Primary);
        builder.AddComponentParameter(56, "ClearContainerStyle", true);
        // Both save buttons call the same Save method and differ only in the flag. The exit flag
        // is what later decides which button shows the loading state.
        builder.AddComponentParameter(57, "OnSaveClick", EventCallback.Factory.Create(this, new Func<Task>(() => Save(false))));
        builder.AddComponentParameter(58, "OnSaveAndExitClick", EventCallback.Factory.Create(this, new Func<Task>(() => Save(true))));
        builder.AddComponentParameter(59, "OnCancelAndExitClick", EventCallback.Factory.Create(this, new Action(OnCancelAndExit)));
        builder.AddComponentParameter(60, "IsSaveButtonDisabled", Disabled);
        // Only one save button spins at a time. For example, with _isSaving true and _saveAndExit
        // true, the Save-and-Exit button shows loading and the Save button does not.
        builder.AddComponentParameter(61, "IsSaveLoading", _isSaving && !_saveAndExit);
        builder.AddComponentParameter(62, "IsSaveAndExitLoading", _isSaving && _saveAndExit);
        builder.CloseComponent();
        // The action panel closes outside the azs-content div, so it is not covered by that div's
        // aria-busy.
        builder.CloseElement();
    }

    /// <summary>
    /// Builds the EditForm body. New-tenant mode replaces every regular settings section with a
    /// single NewTenant component. Tenant-detail blocks and the bulk-token section are decided
    /// afterwards, under their own conditions, so some of them can still appear in new-tenant mode.
    /// </summary>
    private void BuildFormContent(RenderTreeBuilder builder)
    {
        if (Model.IsNewTenantMode)
        {
            builder.OpenComponent<NewTenant>(0);
            builder.AddComponentParameter(1, "OrgItemId", OrgItemId);
            builder.AddComponentParameter(2, "PackageId", PackageId);
            builder.AddComponentParameter(3, "UserId", UserId);
            builder.AddComponentParameter(4, "GdapPolicyItems", _gdapPolicyItems);
            builder.AddComponentParameter(5, "CanViewAdminRelationships", Model.CanViewAdminRelationships);
            builder.AddComponentParameter(6, "CanCreateAdminRelationships", Model.CanCreateAdminRelationships);
            builder.AddComponentParameter(7, "Model", Model.NewTenant);
            // NewTenant works on Model.NewTenant, and each change it reports replaces that object
            // on Model.
            builder.AddComponentParameter(8, "ModelChanged", EventCallback.Factory.Create<NewTenantModel>(this, value => Model.NewTenant = value));
            builder.CloseComponent();
        }
        else
        {
            AddSection(builder, 9, "azs-identity", "AzureAdSettings", "AzureAdSettingsHint", BuildIdentitySection);

            // The permissions section needs all three conditions: an admin account, an existing
            // tenant app id, and a confirmed application.
            if (Model.IsAdminAccount && Model.TenantAppIdExists && Model.IsApplicationExists)
            {
                AddSection(builder, 10, "azs-permissions", "AppPermissionsHeader", "AppPermissionsHint", BuildPermissionsSection);
            }

            AddSection(builder, 11, "azs-sync", "SynchronizationHeader", "SynchronizationHint", BuildSynchronizationSection);

            if (Model.IsAdminAccount)
            {
                AddSection(builder, 12, "azs-gdap", "GdapHeader", "GdapHint", BuildGdapSection);
            }

            if (Model.TenantAppIdExists)
            {
                // These three conditions repeat exactly the ones inside
                // BuildTenantFeaturesSection, so the section is rendered only when at least one of
                // its blocks will show, and never appears empty.
                if (Model.GuestsRedirectUrlVisible
                    || (Model.OneDriveRetentionDaysVisible && Model.OneDriveRetentionDays > 0)
                    || (Model.IsP2LicenseExists && Model.ProfileInfo is not null))
                {
                    AddSection(builder, 13, "azs-tenant-features", "TenantFeaturesHeader", "TenantFeaturesHint", BuildTenantFeaturesSection);
                }
            }
        }

        // Tenant details show outside new-tenant mode, and also inside it when the chosen
        // new-tenant mode is attaching an existing tenant.
        var showTenantDetails = !Model.IsNewTenantMode || Model.NewTenant.NewTenantMode == NewTenantMode.AttachExistingTenant;

        if (showTenantDetails)
        {
            // A null ProfileInfo is shown as a "Profile loading..." spinner, which stays until
            // ProfileInfo is assigned.
            if (Model.ProfileInfo is not null)
            {
                builder.OpenComponent<TenantProfile>(14);
                builder.AddComponentParameter(15, "Model", Model.ProfileInfo);
                builder.AddComponentParameter(16, "ModelChanged", EventCallback.Factory.Create<TenantProfileUi>(this, value => Model.ProfileInfo = value));
                builder.CloseComponent();
            }
            else
            {
                builder.OpenElement(17, "div");
                builder.AddAttribute(18, "class", "azs-section azs-inline-loading");
                builder.AddAttribute(19, "role", "status");
                builder.AddAttribute(20, "aria-live", "polite");
                builder.OpenComponent<Spinner>(21);
                builder.AddComponentParameter(22, "DisplayLabel", true);
                builder.AddComponentParameter(23, "CustomLabel", (string)L["Profile loading..."]);
                builder.CloseComponent();
                builder.CloseElement();
            }

            if (Model.TenantAppIdExists)
            {
                AddSection(builder, 24, "azs-notifications", "Notification Settings", "NotificationSettingsHint", BuildNotificationsSection);
            }

            if (Model.AzureBudgetVisible)
            {
                AddSection(builder, 25, "azs-azure-budget", "AzureBudgetSection", "AzureBudgetSectionHint", BuildAzureBudgetSection);
            }

            if (Model.OtherSettingsVisible)
            {
                AddSection(builder, 26, "azs-other", "Other settings", "OtherSettingsHint", BuildOtherSettingsSection);
            }
        }

        // The bulk-token section depends only on IsOpening, so it can appear both in new-tenant
        // mode and in regular mode.
        if (!Model.IsOpening)
        {
            AddSection(builder, 27, "azs-bprt", "Bulk Primary Refresh Token", "BulkTokenHint", BuildBulkTokenSection);
        }
    }

    /// <summary>
    /// Shows the tenant identifiers, the tenant-app action buttons, an inline warning when the app
    /// is missing, and the admin-relationship component, each under its own Model flags.
    /// </summary>
    private void BuildIdentitySection(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "azs-fields-grid");
        // Tenant id and tenant app id are shown read-only with a copy button. No change callback
        // is wired, so these fields never write back to Model.
        AddFieldFor(builder, 2, "azs-field", () => Model.TenantId, editor => BuildCopyableValue(editor, Model.TenantId));
        AddFieldFor(builder, 3, "azs-field", () => Model.TenantAppId, editor => BuildCopyableValue(editor, Model.TenantAppId));
        builder.CloseElement();

        // The action row is opened only for an admin account or a failed delta link. As a result,
        // the Register button below can appear only when one of those two is also true.
        if (Model.IsAdminAccount || Model.IsDeltaLinkFailed)
        {
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "azs-actions azs-actions--start");

            if (Model.IsAdminAccount)
            {
                AddTooltip(builder, 6, L["UnbindCustomerTitle"], tooltip =>
                    AddButton(tooltip, 0, ButtonStyle.Link, "brilalin-circle-cross", null, Disabled, UnbindCustomer, L["UnbindCustomer"]));
            }

            if (Model.IsAdminAccount && Model.PolicyMatchRelationshipExists && !string.IsNullOrEmpty(Model.TenantAppId))
            {
                // The regenerate button needs an admin account, a policy-matching relationship and
                // a non-empty TenantAppId. _regeneratingTenantApp both shows the spinner and
                // disables the button, which blocks repeat clicks while the call runs.
                AddTooltip(builder, 7, L["RegenerateTenantAppTitle"], tooltip =>
                    AddButton(tooltip, 0, ButtonStyle.Link, "brilalin-refresh", _regeneratingTenantApp, Disabled || _regeneratingTenantApp, RegenerateTenantApp, L["RegenerateTenantApp"]));
            }

            if (Model.RegisterApiVisible && Model.CanViewAdminRelationships)
            {
                // The Register button is shown whether or not a policy-matching relationship
                // exists. It stays disabled until one exists, and while _appIsRegistering is true.
                AddTooltip(builder, 8, L["RegisterTenantAppTitle"], tooltip =>
                    AddButton(tooltip, 0, ButtonStyle.Link, "brilalin-plus", _appIsRegistering, Disabled || !Model.PolicyMatchRelationshipExists || _appIsRegistering, RegisterTenantApp, L["RegisterTenantApp"]));
            }

            if (Model.IsDeltaLinkFailed)
            {
                // Reset appears only when IsDeltaLinkFailed is set. It uses the danger link style
                // and the same busy-flag pattern as the buttons above.
                AddButton(builder, 9, ButtonStyle.LinkDanger, "brilalin-reset", _resetDeltaLink, Disabled || _resetDeltaLink, ResetDeltaLink, L["ResetDeltaLink"]);
            }

            builder.CloseElement();
        }

        // The warning appears only when a TenantAppId is set but the application is not confirmed.
        // IsApplicationExistenceUnverifiable picks which of the two localized messages is shown.
        if (!Model.IsApplicationExists && !string.IsNullOrEmpty(Model.TenantAppId))
        {
            builder.OpenComponent<Alert>(10);
            builder.AddComponentParameter(11, "Style", AlertStyle.Danger);
            builder.AddComponentParameter(12, "Class", "azs-inline-alert");
            builder.AddComponentParameter(13, "ChildContent", (RenderFragment)(alert => alert.AddContent(0,
                Model.IsApplicationExistenceUnverifiable
                    ? (string)L["ApplicationExistenceUnverifiableWarning"]
                    : (string)L["ApplicationDoesNotExistWarning"])));
            builder.CloseComponent();
        }

        // The admin-relationship component receives the whole Model, not single fields. It is
        // hidden when the customer denies GDAP or when the user cannot view admin relationships.
        if (!Model.CustomerDeniesGdap && Model.CanViewAdminRelationships)
        {
            builder.OpenComponent<AdminRelationshtaltaVo>(14);
            builder.AddComponentParameter(15, "OrgItemId", OrgItemId);
            builder.AddComponentParameter(16, "Model", Model);
            builder.AddComponentParameter(17, "OnAccessAssignmentsCreated", EventCallback.Factory.Create(this, new Func<Task>(OnAccessAssignmentsCreated)));
            builder.CloseComponent();
        }
    }

    /// <summary>
    /// The same string is shown in the read-only input and given to CopyToClipboard, so what gets
    /// copied always matches what is shown.
    /// </summary>
    private void BuildCopyableValue(RenderTreeBuilder builder, string value)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "azs-input-with-copy");
        builder.OpenComponent<TextInput<string>>(2);
        builder.AddComponentParameter(3, "Readonly", true);
        builder.AddComponentParameter(4, "Value", value);
        builder.CloseComponent();
        builder.OpenComponent<CopyToClipboard>(5);
        builder.AddComponentParameter(6, "Title", (string)L["CopyToClipboard"]);
        builder.AddComponentParameter(7, "Class", "azs-input-with-copy__btn");
        builder.AddComponentParameter(8, "TextToCopy", value);
        builder.CloseComponent();
        builder.CloseElement();
    }

    private void BuildPermissionsSection(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "azs-permissions-row");
        // This toggle goes through OnAppPermissionsReadOnlyChanged instead of assigning the Model
        // property directly as most of the other toggles do.
        AddCheckBoxField(builder, 2, "azs-checkbox-field", () => Model.AppPermissionsReadOnly, Model.AppPermissionsReadOnly, OnAppPermissionsReadOnlyChanged, Disabled);

        // While Disabled is true, a bare spinner takes the place of the compliance pill.
        if (!Disabled)
        {
            // One flag, AppPermissionsNotCompliant, selects the class, icon and text together, so
            // the pill is always either the full danger version or the full active version.
            AddStatusPill(builder, 3,
                Model.AppPermissionsNotCompliant ? "azs-status azs-status--danger" : "azs-status azs-status--active",
                Model.AppPermissionsNotCompliant ? "brilalin-attention" : "brilalin-check",
                Model.AppPermissionsNotCompliant ? (string)L["AppPermissionsNotCompliantWarning"] : (string)L["AppPermissionsCompliantInfo"]);
        }
        else
        {
            builder.OpenComponent<Spinner>(4);
            builder.CloseComponent();
        }

        // The update-registration button appears only when GdapGlobalAdminRoleExists is false.
        if (!Model.GdapGlobalAdminRoleExists)
        {
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "azs-permissions-action");
            AddButton(builder, 7, ButtonStyle.Link, "brilalin-refresh", null, Disabled, UpdateAppRegistration, L["UpdateAppRegistration"]);
            builder.CloseElement();
        }

        builder.CloseElement();

        // The allow-user-management toggle is shown indented, and only while read-only permissions
        // are on. Turning read-only off hides it but leaves its Model value as it was.
        if (Model.AppPermissionsReadOnly)
        {
            AddCheckBoxField(builder, 8, "azs-checkbox-field azs-checkbox-field--indent", () => Model.AppPermissionsAllowUserManagement, Model.AppPermissionsAllowUserManagement, value => Model.AppPermissionsAllowUserManagement = value, Disabled);
        }
    }

    private void BuildSynchronizationSection(RenderTreeBuilder builder)
    {
        if (Model.TenantAppIdExists && Model.IsApplicationExists)
        {
            AddCheckBoxField(builder, 0, "azs-checkbox-field", () => Model.O365PasswordSync, Model.O365PasswordSync, value => Model.O365PasswordSync = value, Disabled);
            // ImmutableIdSync stays editable while it is on, but is locked while it is off and
            // on-premise sync is enabled. For example, on/on can be switched off; after that,
            // off/on is disabled and cannot be switched back on here.
            AddCheckBoxField(builder, 1, "azs-checkbox-field", () => Model.O365ImmutableIdSync, Model.O365ImmutableIdSync, value => Model.O365ImmutableIdSync = value, Disabled || (!Model.O365ImmutableIdSync && Model.IsTenantOnPremiseSyncEnabled));
            // Passing true for disabled makes the on-premise sync switch display-only, so its
            // change callback is not reached from this control.
            AddCheckBoxField(builder, 2, "azs-checkbox-field", () => Model.IsTenantOnPremiseSyncEnabled, Model.IsTenantOnPremiseSyncEnabled, value => Model.IsTenantOnPremiseSyncEnabled = value, true);
        }

        if (Model.FullQuotaSubscriptionVisible)
        {
            AddCheckBoxField(builder, 3, "azs-checkbox-field", () => Model.FullQuotaSubscription, Model.FullQuotaSubscription, value => Model.FullQuotaSubscription = value, Disabled);
        }

        if (Model.TenantAppIdExists)
        {
            AddCheckBoxField(builder, 4, "azs-checkbox-field", () => Model.SyncAdminUnits, Model.SyncAdminUnits, value => Model.SyncAdminUnits = value, Disabled);

            if (Model.FederatedVisible)
            {
                AddCheckBoxField(builder, 5, "azs-checkbox-field", () => Model.Federated, Model.Federated, value => Model.Federated = value, Disabled);
            }
        }

        // The Entra ID device-sync toggle has no visibility condition and always appears in this
        // section.
        AddCheckBoxField(builder, 6, "azs-checkbox-field", () => Model.EntraIdDeviceSyncDisabled, Model.EntraIdDeviceSyncDisabled, value => Model.EntraIdDeviceSyncDisabled = value, Disabled);
    }

    private void BuildGdapSection(RenderTreeBuilder builder)
    {
        AddCheckBoxField(builder, 0, "azs-checkbox-field", () => Model.CustomerDeniesGdap, Model.CustomerDeniesGdap, value => Model.CustomerDeniesGdap = value, Disabled);

        // The dropdown needs the customer not to deny GDAP, permission to view admin
        // relationships, and at least one available policy name. The names array only gates the
        // dropdown; its items come from _gdapPolicyItems.
        if (!Model.CustomerDeniesGdap && Model.CanViewAdminRelationships && Model.AvailableGdapPolicyNames.Length != 0)
        {
            AddFieldFor(builder, 1, "azs-field", () => Model.DefaultGdapPolicyName, editor =>
            {
                editor.OpenComponent<DropdownSelector<string>>(0);
                editor.AddComponentParameter(1, "Id", "azs-gdap-policy");
                editor.AddComponentParameter(2, "Class", "styled-as-input");
                editor.AddComponentParameter(3, "Items", (IReadOnlyList<DropdownSelectorItem<string>>)_gdapPolicyItems);
                editor.AddComponentParameter(4, "Disabled", Disabled);
                editor.AddComponentParameter(5, "HideCheckmarks", false);
                editor.AddComponentParameter(6, "ShowSearch", true);
                editor.AddComponentParameter(7, "SelectedValue", Model.DefaultGdapPolicyName);
                editor.AddComponentParameter(8, "SelectedValueChanged", EventCallback.Factory.Create<string>(this, value => Model.DefaultGdapPolicyName = value));
                editor.CloseComponent();
            }, "azs-gdap-policy");
        }

        // CustomerAgreement is always rendered in the GDAP section, whatever the policy conditions
        // above.
        builder.OpenComponent<CustomerAgreement>(2);
        builder.AddComponentParameter(3, "OrgItemId", OrgItemId);
        builder.AddComponentParameter(4, "PackageId", PackageId);
        builder.CloseComponent();
    }

    private void BuildTenantFeaturesSection(RenderTreeBuilder builder)
    {
        if (Model.GuestsRedirectUrlVisible)
        {
            // The guest redirect page is edited in a full-width HTML editor. Its value is written
            // back to GuestsRedirectPageContent on each change.
            AddFieldFor(builder, 0, "azs-field azs-field--full", () => Model.GuestsRedirectPageContent, editor =>
            {
                editor.OpenComponent<CustomizedHtmlEditor>(0);
                editor.AddComponentParameter(1, "UserId", (int?)UserId);
                editor.AddComponentParameter(2, "OrgItemId", (int?)OrgItemId);
                editor.AddComponentParameter(3, "Value", Model.GuestsRedirectPageContent);
                editor.AddComponentParameter(4, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.GuestsRedirectPageContent = value));
                editor.CloseComponent();
            });
        }

        // The condition reads the current value, so changing the retention days to 0 or less
        // removes this block, and possibly the whole section, on the next render.
        if (Model.OneDriveRetentionDaysVisible && Model.OneDriveRetentionDays > 0)
        {
            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "azs-field azs-field--half");
            // The number input and its localized "Days" unit sit together inside
            // TrailingContentWrapper with the azs-trailing-nowrap class.
            AddEditorWithLabel(builder, 3, () => Model.OneDriveRetentionDays, editor =>
            {
                editor.OpenComponent<TrailingContentWrapper>(0);
                editor.AddComponentParameter(1, "Class", "azs-trailing-nowrap");
                editor.AddComponentParameter(2, "Body", (RenderFragment)(body =>
                {
                    body.OpenComponent<NumberInput<int>>(0);
                    body.AddComponentParameter(1, "Value", Model.OneDriveRetentionDays);
                    body.AddComponentParameter(2, "ValueChanged", EventCallback.Factory.Create<int>(this, value => Model.OneDriveRetentionDays = value));
                    body.CloseComponent();
                }));
                editor.AddComponentParameter(3, "TrailingContent", (RenderFragment)(trailing =>
                {
                    trailing.OpenElement(0, "span");
                    trailing.AddAttribute(1, "class", "azs-trailing-unit");
                    trailing.AddContent(2, (string)L["Days"]);
                    trailing.CloseElement();
                }));
                editor.CloseComponent();
            });
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "azs-actions azs-actions--start");
            // The Change button calls ChangeOneDriveRetentionPeriod through its own click handler
            // rather than through the panel's save buttons. Its isLoading and disabled are left
            // unset.
            AddTooltip(builder, 6, L["Change retention period"], tooltip =>
                AddButton(tooltip, 0, ButtonStyle.Link, "brilalin-check", null, null, ChangeOneDriveRetentionPeriod, L["Change"]));
            builder.CloseElement();
            builder.CloseElement();
        }

        // PIM groups are shown only with a P2 license and a loaded profile. Each of the three id
        // arrays is bound both ways to its own Model property.
        if (Model.IsP2LicenseExists && Model.ProfileInfo is not null)
        {
            builder.OpenComponent<PimEligibleGroups>(7);
            builder.AddComponentParameter(8, "OrgItemId", OrgItemId);
            builder.AddComponentParameter(9, "Disabled", Disabled);
            builder.AddComponentParameter(10, "EligibleGroups", Model.PimEligibleGroupsIds);
            builder.AddComponentParameter(11, "EligibleGroupsChanged", EventCallback.Factory.Create<string[]>(this, value => Model.PimEligibleGroupsIds = value));
            builder.AddComponentParameter(12, "AuthorizationRequiredGroups", Model.PimAuthorizationRequiredGroupsIds);
            builder.AddComponentParameter(13, "AuthorizationRequiredGroupsChanged", EventCallback.Factory.Create<string[]>(this, value => Model.PimAuthorizationRequiredGroupsIds = value));
            builder.AddComponentParameter(14, "AuthorizationRequiredRoles", Model.PimAuthorizationRequiredRolesIds);
            builder.AddComponentParameter(15, "AuthorizationRequiredRolesChanged", EventCallback.Factory.Create<string[]>(this, value => Model.PimAuthorizationRequiredRolesIds = value));
            builder.CloseComponent();
        }
    }

    /// <summary>
    /// Every toggle and text input here passes null for disabled, so none of them follows the
    /// page's Disabled state.
    /// </summary>
    private void BuildNotificationsSection(RenderTreeBuilder builder)
    {
        if (Model.ExcludeFromServerAdminReportVisible)
        {
            AddCheckBoxField(builder, 0, "azs-checkbox-field", () => Model.ExcludeFromServerAdminReport, Model.ExcludeFromServerAdminReport, value => Model.ExcludeFromServerAdminReport = value, null);

            // The auto-import toggle is hidden whenever ExcludeFromServerAdminReport is on. Its
            // stored value is left untouched while it is hidden.
            if (!Model.ExcludeFromServerAdminReport)
            {
                AddCheckBoxField(builder, 1, "azs-checkbox-field", () => Model.DisableMissingUsersAutoImport, Model.DisableMissingUsersAutoImport, value => Model.DisableMissingUsersAutoImport = value, null);
            }
        }

        AddCheckBoxField(builder, 2, "azs-checkbox-field", () => Model.EnableMissingNotification, Model.EnableMissingNotification, value => Model.EnableMissingNotification = value, null);

        if (Model.EnableSendingConsumedReportVisible)
        {
            AddCheckBoxField(builder, 3, "azs-checkbox-field", () => Model.EnableSendingConsumedReport, Model.EnableSendingConsumedReport, value => Model.EnableSendingConsumedReport = value, null);
        }

        if (Model.DisableBudgetNotificationsVisible)
        {
            AddCheckBoxField(builder, 4, "azs-checkbox-field", () => Model.DisableBudgetNotifications, Model.DisableBudgetNotifications, value => Model.DisableBudgetNotifications = value, null);
        }

        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "azs-fields-grid");
        // Both email fields are plain text inputs inside a mailbox-icon wrapper. The text is
        // written to Model as entered.
        AddFieldFor(builder, 7, "azs-field", () => Model.BudgetAlertEmail, editor =>
            BuildMailboxInput(editor, input => AddTextInput(input, 0, Model.BudgetAlertEmail, value => Model.BudgetAlertEmail = value, null)));
        AddFieldFor(builder, 8, "azs-field", () => Model.AddressesToNotify, editor =>
            BuildMailboxInput(editor, input => AddTextInput(input, 0, Model.AddressesToNotify, value => Model.AddressesToNotify = value, null)));
        builder.CloseElement();
    }

    private void BuildAzureBudgetSection(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "azs-fields-grid");
        // The budget is an int?, so the input can hold no value as well as a number.
        AddFieldFor(builder, 2, "azs-field", () => Model.AzureBudget, editor =>
        {
            editor.OpenComponent<NumberInput<int?>>(0);
            editor.AddComponentParameter(1, "Value", Model.AzureBudget);
            editor.AddComponentParameter(2, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => Model.AzureBudget = value));
            editor.CloseComponent();
        });
        // The warning alert and the exceed alert share the same _alertSettings item list and
        // differ only in the Model property they update.
        AddFieldFor(builder, 3, "azs-field", () => Model.AzureBudgetWarningAlert, editor =>
            BuildAlertSettingSelector(editor, Model.AzureBudgetWarningAlert, value => Model.AzureBudgetWarningAlert = value));
        AddFieldFor(builder, 4, "azs-field", () => Model.AzureBudgetExceedAlert, editor =>
            BuildAlertSettingSelector(editor, Model.AzureBudgetExceedAlert, value => Model.AzureBudgetExceedAlert = value));
        builder.CloseElement();

        AddCheckBoxField(builder, 5, "azs-checkbox-field", () => Model.IsAzureAdvisorReportEnabled, Model.IsAzureAdvisorReportEnabled, value => Model.IsAzureAdvisorReportEnabled = value, null);

        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "azs-fields-grid");
        // The advisor email input is disabled while the advisor report toggle is off. Its current
        // value is kept, not cleared.
        AddFieldFor(builder, 8, "azs-field", () => Model.AzureAdvisorReportEmail, editor =>
            BuildMailboxInput(editor, input => AddTextInput(input, 0, Model.AzureAdvisorReportEmail, value => Model.AzureAdvisorReportEmail = value, !Model.IsAzureAdvisorReportEnabled)));
        builder.CloseElement();
    }

    private void BuildOtherSettingsSection(RenderTreeBuilder builder)
    {
        AddCheckBoxField(builder, 0, "azs-checkbox-field", () => Model.NotDisableExchangeOnline, Model.NotDisableExchangeOnline, value => Model.NotDisableExchangeOnline = value, null);
    }

    /// <summary>
    /// The switch reflects whether AzureBulkToken exists. All remaining fields of the section need
    /// that object and are skipped when it is null.
    /// </summary>
    private void BuildBulkTokenSection(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "azs-checkbox-field");
        builder.OpenComponent<CheckBox>(2);
        builder.AddComponentParameter(3, "Label", (string)L["Enabled"]);
        builder.AddComponentParameter(4, "Checked", Model.AzureBulkToken is not null);
        // The handler ignores the bool it receives and flips on the current state. If no token
        // object exists, it creates one with UseExistingBulkToken false; otherwise it sets the
        // object to null, which drops every value entered in it.
        builder.AddComponentParameter(5, "CheckedChanged", EventCallback.Factory.Create<bool>(this, () =>
        {
            Model.AzureBulkToken = Model.AzureBulkToken is null
                ? new AzureSettingsModelBulkTokenUi { UseExistingBulkToken = false }
                : null;
        }));
        builder.AddComponentParameter(6, "LabelClass", "form-label");
        builder.AddComponentParameter(7, "IsSwitch", true);
        builder.CloseComponent();
        builder.CloseElement();

        if (Model.AzureBulkToken is null)
        {
            return;
        }

        builder.OpenElement(8, "div");
        builder.AddAttribute(9, "class", "azs-fields-grid");
        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", "azs-field");
        builder.OpenComponent<SecretInputFor>(12);
        // The For expression points at the nested BulkToken, and the form's
        // ValidationPropertyMapper removes the AzureBulkToken segment from such paths.
        builder.AddComponentParameter(13, "For", (Expression<Func<string>>)(() => Model.AzureBulkToken.BulkToken));
        builder.AddComponentParameter(14, "Disabled", Disabled);
        builder.AddComponentParameter(15, "Value", Model.AzureBulkToken.BulkToken);
        builder.AddComponentParameter(16, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.AzureBulkToken.BulkToken = value));
        builder.AddComponentParameter(17, "UseExisting", Model.AzureBulkToken.UseExistingBulkToken);
        builder.AddComponentParameter(18, "UseExistingChanged", EventCallback.Factory.Create<bool>(this, value => Model.AzureBulkToken.UseExistingBulkToken = value));
        builder.CloseComponent();
        builder.CloseElement();
        AddFieldFor(builder, 19, "azs-field", () => Model.AzureBulkToken.BulkTokenExpirationDate, editor =>
        {
            editor.OpenComponent<DateInput>(0);
            editor.AddComponentParameter(1, "Type", DateInputType.DateTimeLocal);
            editor.AddComponentParameter(2, "Value", Model.AzureBulkToken.BulkTokenExpirationDate);
            editor.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create<DateTime?>(this, value => Model.AzureBulkToken.BulkTokenExpirationDate = value));
            editor.CloseComponent();
        });
        AddFieldFor(builder, 20, "azs-field", () => Model.AzureBulkToken.PackageUserUpn, editor =>
            AddTextInput(editor, 0, Model.AzureBulkToken.PackageUserUpn, value => Model.AzureBulkToken.PackageUserUpn = value, Disabled));
        builder.CloseElement();

        // The status row appears only for a non-empty TokenStatus. The raw status string is both
        // the pill text and the input to the pill class and icon helpers.
        if (!string.IsNullOrEmpty(Model.AzureBulkToken.TokenStatus))
        {
            builder.OpenElement(21, "div");
            builder.AddAttribute(22, "class", "azs-status-row");
            builder.OpenElement(23, "span");
            builder.AddAttribute(24, "class", "azs-status-label");
            builder.AddContent(25, (string)L["TokenStatusLabel"]);
            builder.CloseElement();
            AddStatusPill(builder, 26, TokenStatusPillClass(Model.AzureBulkToken.TokenStatus), TokenStatusPillIcon(Model.AzureBulkToken.TokenStatus), Model.AzureBulkToken.TokenStatus);

            if (!string.IsNullOrEmpty(Model.AzureBulkToken.TokenStatusMessage))
            {
                builder.OpenElement(27, "span");
                builder.AddAttribute(28, "class", "azs-status-message");
                builder.AddContent(29, Model.AzureBulkToken.TokenStatusMessage);
                builder.CloseElement();
            }

            builder.CloseElement();
        }

        builder.OpenElement(30, "div");
        builder.AddAttribute(31, "class", "azs-actions azs-actions--start");
        AddButton(builder, 32, ButtonStyle.Secondary, "brilalin-lock", _isGeneratingBprt, Disabled || _isGeneratingBprt, GenerateBprtToken, L["Generate Token"]);
        // Health checks stay disabled until a PackageUserUpn is entered, as well as while Disabled
        // is true or a run is in progress.
        AddButton(builder, 33, ButtonStyle.Link, "fal fa-stethoscope", _isRunningHealthChecks,
            Disabled || _isRunningHealthChecks || string.IsNullOrEmpty(Model.AzureBulkToken.PackageUserUpn),
            RunBprtHealthChecks, L["Run Health Checks"]);
        // Download needs either the existing token or a typed token. For example,
        // UseExistingBulkToken false with an empty BulkToken disables the button, while
        // UseExistingBulkToken true enables it even when BulkToken is empty.
        AddButton(builder, 34, ButtonStyle.Link, "brilalin-download", _isDownloadingPpkg,
            Disabled || _isDownloadingPpkg || (!Model.AzureBulkToken.UseExistingBulkToken && string.IsNullOrEmpty(Model.AzureBulkToken.BulkToken)),
            DownloadProvisioningPackage, L["Download .ppkg"]);
        builder.CloseElement();

        // The results are placed in region 35, so BuildBprtHealthCheckResults can number its
        // frames from 0.
        if (HasBprtHealthCheckResults)
        {
            builder.OpenRegion(35);
            BuildBprtHealthCheckResults(builder);
            builder.CloseRegion();
        }
    }

    /// <summary>
    /// Draws one row per health-check result that is present, then the repair buttons. Each check
    /// is skipped when its result is null or empty, so the page shows only the checks that returned
    /// something.
    /// </summary>
    private void BuildBprtHealthCheckResults(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "azs-subsection");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "azs-subsection-header");
        builder.OpenElement(4, "span");
        builder.AddAttribute(5, "class", "azs-subheading");
        builder.AddContent(6, (string)L["HealthCheckResults"]);
        builder.CloseElement();

        // In T2T mode an info badge shows the target domain, or a localized unknown-tenant text
        // when it is null. Outside T2T mode a plain tenant badge shows only when a domain is set.
        if (Model.AzureBulkToken.IsT2TMode)
        {
            builder.OpenElement(7, "span");
            builder.AddAttribute(8, "class", "azs-status azs-status--info");
            builder.AddContent(9, (string)L["HealthCheck_T2TTarget"]);
            builder.AddContent(10, ": ");
            builder.AddContent(11, Model.AzureBulkToken.TargetTenantDomain ?? (string)L["HealthCheck_UnknownTenant"]);
            builder.CloseElement();
        }
        else if (!string.IsNullOrEmpty(Model.AzureBulkToken.TargetTenantDomain))
        {
            builder.OpenElement(12, "span");
            builder.AddAttribute(13, "class", "azs-status azs-status--inactive");
            builder.AddContent(14, (string)L["HealthCheck_Tenant"]);
            builder.AddContent(15, ": ");
            builder.AddContent(16, Model.AzureBulkToken.TargetTenantDomain);
            builder.CloseElement();
        }

        builder.CloseElement();

        if (Model.AzureBulkToken.TokenTenantMismatch)
        {
            builder.OpenElement(17, "div");
            builder.AddAttribute(18, "class", "azs-check-row");
            // A tenant mismatch always uses CheckPillClass and CheckPillIcon with both arguments
            // false, and shows its message in the danger detail style.
            AddStatusPill(builder, 19, CheckPillClass(false, false), CheckPillIcon(false, false), L["HealthCheck_TenantMismatch"]);
            builder.OpenElement(20, "span");
            builder.AddAttribute(21, "class", "azs-check-detail azs-check-detail--danger");
            builder.AddContent(22, Model.AzureBulkToken.TokenTenantMismatchMessage);
            builder.CloseElement();
            builder.CloseElement();
        }

        var deviceJoinQuota = Model.AzureBulkToken.DeviceJoinQuota;
        if (deviceJoinQuota.HasValue)
        {
            // Only the exact string "OK" counts as fine. This row always passes true as the second
            // pill argument, while the device-join-rights row passes whether its status is
            // "Warning".
            var quotaOk = Model.AzureBulkToken.DeviceJoinQuotaStatus == "OK";
            builder.OpenElement(23, "div");
            builder.AddAttribute(24, "class", "azs-check-row");
            AddStatusPill(builder, 25, CheckPillClass(quotaOk, true), CheckPillIcon(quotaOk, true), L["HealthCheck_DeviceJoinLimit"]);
            builder.OpenElement(26, "span");
            builder.AddAttribute(27, "class", "azs-check-detail");
            builder.OpenElement(28, "span");
            builder.AddAttribute(29, "class", "azs-check-value");
            // Values at or above int.MaxValue are shown as the localized unlimited text. For
            // example, 2147483647 shows as unlimited, and 50 shows as "50".
            builder.AddContent(30, deviceJoinQuota.Value >= int.MaxValue ? (string)L["HealthCheck_Unlimited"] : deviceJoinQuota.Value.ToString());
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        var wcdAppConsented = Model.AzureBulkToken.WcdAppConsented;
        if (wcdAppConsented.HasValue)
        {
            var consented = wcdAppConsented.Value;
            builder.OpenElement(31, "div");
            builder.AddAttribute(32, "class", "azs-check-row");
            AddStatusPill(builder, 33, CheckPillClass(consented, false), CheckPillIcon(consented, false), L["HealthCheck_WcdConsent"]);
            builder.OpenElement(34, "span");
            // A false consent switches the detail text to the danger class and to the
            // not-consented message.
            builder.AddAttribute(35, "class", consented ? "azs-check-detail" : "azs-check-detail azs-check-detail--danger");
            builder.AddContent(36, consented ? (string)L["HealthCheck_WcdConsented"] : (string)L["HealthCheck_WcdNotConsented"]);
            builder.CloseElement();
            builder.CloseElement();
        }

        if (!string.IsNullOrEmpty(Model.AzureBulkToken.DeviceJoinRightsStatus))
        {
            // The rights status falls into three cases: "OK", "Warning", and any other non-empty
            // string, which gets false for both pill arguments.
            var rightsOk = Model.AzureBulkToken.DeviceJoinRightsStatus == "OK";
            var rightsAdvisory = Model.AzureBulkToken.DeviceJoinRightsStatus == "Warning";
            builder.OpenElement(37, "div");
            builder.AddAttribute(38, "class", "azs-check-row");
            AddStatusPill(builder, 39, CheckPillClass(rightsOk, rightsAdvisory), CheckPillIcon(rightsOk, rightsAdvisory), L["HealthCheck_DeviceJoinRights"]);
            builder.OpenElement(40, "span");
            builder.AddAttribute(41, "class", "azs-check-detail");
            builder.AddContent(42, Model.AzureBulkToken.DeviceJoinRightsMessage);
            builder.CloseElement();
            builder.CloseElement();
        }

        // A non-empty array draws the issues table, an empty array draws a single "no issues" row,
        // and null draws nothing for CA policies.
        if (Model.AzureBulkToken.CaPolicyResults is { Length: > 0 })
        {
            builder.OpenElement(43, "div");
            builder.AddAttribute(44, "class", "azs-check-table");
            builder.OpenElement(45, "span");
            builder.AddAttribute(46, "class", "azs-subheading azs-subheading--nested");
            builder.AddContent(47, (string)L["HealthCheck_CaPolicyIssues"]);
            builder.CloseElement();
            builder.OpenComponent<SimpleTable<BprtCaPolicyCheckResult>>(48);
            // The table's data delegate returns the current array wrapped in an already finished
            // task, so no fetch happens here.
            builder.AddComponentParameter(49, "Data", new Func<Task<BprtCaPolicyCheckResult[]>>(() => Task.FromResult(Model.AzureBulkToken.CaPolicyResults)));
            builder.AddComponentParameter(50, "ShowInPanel", false);
            // No toolbar: the built SimpleTable has no ShowToolBar; it shows its toolbar while the
            // page size or column visibility controls are on.
            builder.AddComponentParameter(51, "ShowPageSize", false);
            builder.AddComponentParameter(51, "ShowColumnVisibility", false);
            // The table shows 10 rows per page by default.
            builder.AddComponentParameter(52, "DefaultPageSize", (SimpleTablePageSize?)SimpleTablePageSize.Size10);
            builder.AddComponentParameter(53, "Columns", (RenderFragment)(columns =>
            {
                AddCaPolicyColumn(columns, 0, x => x.PolicyName, L["HealthCheck_Col_PolicyName"], null);
                AddCaPolicyColumn(columns, 1, x => x.Issue, L["HealthCheck_Col_Issue"], null);
                // The user-excluded column uses a template that turns the bool into a pill:
                // excluded uses CheckPillClass(true, false) and "Yes", not excluded uses
                // CheckPillClass(false, false) and "No".
                AddCaPolicyColumn(columns, 2, x => x.UserExcluded, L["HealthCheck_Col_UserExcluded"], policy => cell =>
                    AddStatusPill(cell, 0, CheckPillClass(policy.UserExcluded, false), CheckPillIcon(policy.UserExcluded, false),
                        policy.UserExcluded ? (string)L["Yes"] : (string)L["No"]));
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }
        else if (Model.AzureBulkToken.CaPolicyResults is { Length: 0 })
        {
            builder.OpenElement(54, "div");
            builder.AddAttribute(55, "class", "azs-check-row");
            AddStatusPill(builder, 56, CheckPillClass(true, false), CheckPillIcon(true, false), L["HealthCheck_CaPolicies"]);
            builder.OpenElement(57, "span");
            builder.AddAttribute(58, "class", "azs-check-detail");
            builder.AddContent(59, (string)L["HealthCheck_NoIssuesFound"]);
            builder.CloseElement();
            builder.CloseElement();
        }

        // HasBprtRepairActions gates the whole row, and each repair button then checks its own
        // condition inside it.
        if (HasBprtRepairActions)
        {
            builder.OpenElement(60, "div");
            builder.AddAttribute(61, "class", "azs-actions azs-actions--start azs-repair-actions");

            if (HasCaPolicyIssues())
            {
                AddButton(builder, 62, ButtonStyle.LinkDanger, "fal fa-wrench", _isRepairingCaPolicies, Disabled || _isRepairingCaPolicies, RepairCaPolicies, L["Fix CA Policy Exclusions"]);
            }

            // Quota repair appears only for the exact status "Warning", not for any other status
            // that is not OK.
            if (Model.AzureBulkToken.DeviceJoinQuotaStatus == "Warning")
            {
                AddButton(builder, 63, ButtonStyle.LinkDanger, "fal fa-wrench", _isRepairingDeviceQuota, Disabled || _isRepairingDeviceQuota, RepairDeviceQuota, L["Set Unlimited Device Joins"]);
            }

            // The comparison with false on a nullable bool leaves the consent repair hidden when
            // consent was not checked (null).
            if (Model.AzureBulkToken.WcdAppConsented == false)
            {
                AddButton(builder, 64, ButtonStyle.LinkDanger, "fal fa-wrench", _isRepairingWcdConsent, Disabled || _isRepairingWcdConsent, RepairWcdConsent, L["Fix WCD App Consent"]);
            }

            builder.CloseElement();
        }

        builder.CloseElement();
    }

    /// <summary>
    /// Wraps a CollapsibleSection in a region so that each section body can use sequence numbers
    /// from 0. The title and hint keys are looked up through L on every render, and the body
    /// fragment is passed on unchanged.
    /// </summary>
    private void AddSection(RenderTreeBuilder builder, int sequence, string id, string titleKey, string hintKey, RenderFragment body)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<CollapsibleSection>(0);
        builder.AddComponentParameter(1, "Id", id);
        builder.AddComponentParameter(2, "Title", (RenderFragment)(title => title.AddContent(0, (string)L[titleKey])));
        builder.AddComponentParameter(3, "Hint", (RenderFragment)(hint => hint.AddContent(0, (string)L[hintKey])));
        builder.AddComponentParameter(4, "Body", body);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// ForAttr is set only when labelAccessibleFor is given; otherwise the label component keeps
    /// its own default.
    /// </summary>
    private static void AddEditorWithLabel<TValue>(RenderTreeBuilder builder, int sequence, Expression<Func<TValue>> field, RenderFragment content, string labelAccessibleFor = null)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<EditorWithLabelFor<TValue>>(0);
        builder.AddComponentParameter(1, "For", field);
        if (labelAccessibleFor is not null)
        {
            builder.AddComponentParameter(2, "ForAttr", labelAccessibleFor);
        }
        builder.AddComponentParameter(3, "ChildContent", content);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Puts the labelled editor in a div with the given class, inside a region so callers only need
    /// to give one sequence number per field.
    /// </summary>
    private static void AddFieldFor<TValue>(RenderTreeBuilder builder, int sequence, string cssClass, Expression<Func<TValue>> field, RenderFragment content, string labelAccessibleFor = null)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", cssClass);
        AddEditorWithLabel(builder, 2, field, content, labelAccessibleFor);
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// The Disabled parameter is set only when disabled has a value, so passing null leaves the
    /// checkbox's default. Because the change callback is created with this component as receiver,
    /// the page renders again after each toggle.
    /// </summary>
    private void AddCheckBoxField(RenderTreeBuilder builder, int sequence, string cssClass, Expression<Func<bool>> field, bool isChecked, Action<bool> onChanged, bool? disabled)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", cssClass);
        builder.OpenComponent<CheckBoxFor<bool>>(2);
        builder.AddComponentParameter(3, "For", field);
        builder.AddComponentParameter(4, "LabelClass", "form-label");
        builder.AddComponentParameter(5, "IsSwitch", true);
        if (disabled.HasValue)
        {
            builder.AddComponentParameter(6, "Disabled", disabled.Value);
        }
        builder.AddComponentParameter(7, "Checked", isChecked);
        builder.AddComponentParameter(8, "CheckedChanged", EventCallback.Factory.Create<bool>(this, onChanged));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Builds a plain text input, again with a region so the sequence numbers start at 0. As with
    /// the checkboxes, null for disabled leaves the parameter unset.
    /// </summary>
    private void AddTextInput(RenderTreeBuilder builder, int sequence, string value, Action<string> onChanged, bool? disabled)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<TextInput<string>>(0);
        builder.AddComponentParameter(1, "Type", TextInputType.Text);
        if (disabled.HasValue)
        {
            builder.AddComponentParameter(2, "Disabled", disabled.Value);
        }
        builder.AddComponentParameter(3, "Value", value);
        builder.AddComponentParameter(4, "ValueChanged", EventCallback.Factory.Create<string>(this, onChanged));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Puts the given input fragment inside TrailingIconWrapper with the mailbox icon class.
    /// </summary>
    private static void BuildMailboxInput(RenderTreeBuilder builder, RenderFragment input)
    {
        builder.OpenComponent<TrailingIconWrapper>(0);
        builder.AddComponentParameter(1, "IconClass", "brilalin-mailbox");
        builder.AddComponentParameter(2, "ChildContent", input);
        builder.CloseComponent();
    }

    /// <summary>
    /// Both alert selectors share the _alertSettings list. Only the selected value and the callback
    /// differ between them.
    /// </summary>
    private void BuildAlertSettingSelector(RenderTreeBuilder builder, AlertSettingUi selectedValue, Action<AlertSettingUi> onChanged)
    {
        builder.OpenComponent<DropdownSelector<AlertSettingUi>>(0);
        builder.AddComponentParameter(1, "Class", "styled-as-input");
        builder.AddComponentParameter(2, "Items", (IReadOnlyList<DropdownSelectorItem<AlertSettingUi>>)_alertSettings);
        builder.AddComponentParameter(3, "SelectedValue", selectedValue);
        builder.AddComponentParameter(4, "SelectedValueChanged", EventCallback.Factory.Create<AlertSettingUi>(this, onChanged));
        builder.CloseComponent();
    }

    /// <summary>
    /// Every button gets ButtonType.Primary; the visual difference comes from style alone. A null
    /// isLoading or disabled leaves that parameter unset, and the label text is rendered as plain
    /// content.
    /// </summary>
    private void AddButton(RenderTreeBuilder builder, int sequence, ButtonStyle style, string iconClass, bool? isLoading, bool? disabled, Func<Task> onClick, string text)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<Button>(0);
        builder.AddComponentParameter(1, "Type", ButtonType.Primary);
        builder.AddComponentParameter(2, "Style", style);
        builder.AddComponentParameter(3, "IconClass", iconClass);
        if (isLoading.HasValue)
        {
            builder.AddComponentParameter(4, "IsLoading", isLoading.Value);
        }
        if (disabled.HasValue)
        {
            builder.AddComponentParameter(5, "Disabled", disabled.Value);
        }
        builder.AddComponentParameter(6, "OnClick", EventCallback.Factory.Create(this, onClick));
        builder.AddComponentParameter(7, "ChildContent", (RenderFragment)(content => content.AddContent(0, text)));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Wraps the button fragment in a Tooltip, which callers use to attach a localized title to
    /// link buttons.
    /// </summary>
    private static void AddTooltip(RenderTreeBuilder builder, int sequence, string title, RenderFragment content)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<Tooltip>(0);
        builder.AddComponentParameter(1, "Title", title);
        builder.AddComponentParameter(2, "ChildContent", content);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Renders a span holding an icon and text. The icon is aria-hidden, so screen readers announce
    /// only the text.
    /// </summary>
    private static void AddStatusPill(RenderTreeBuilder builder, int sequence, string cssClass, string iconClass, string text)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "span");
        builder.AddAttribute(1, "class", cssClass);
        builder.OpenElement(2, "i");
        builder.AddAttribute(3, "class", iconClass);
        builder.AddAttribute(4, "aria-hidden", "true");
        builder.CloseElement();
        builder.AddContent(5, text);
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Template is passed only when one is supplied. Without a template, no Template parameter
    /// reaches the column.
    /// </summary>
    private static void AddCaPolicyColumn(RenderTreeBuilder builder, int sequence, Expression<Func<BprtCaPolicyCheckResult, object>> field, string title, RenderFragment<BprtCaPolicyCheckResult> template)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<SimpleColumn<BprtCaPolicyCheckResult>>(0);
        builder.AddComponentParameter(1, "Field", field);
        builder.AddComponentParameter(2, "Title", title);
        if (template is not null)
        {
            builder.AddComponentParameter(3, "Template", template);
        }
        builder.CloseComponent();
        builder.CloseRegion();
    }
}
