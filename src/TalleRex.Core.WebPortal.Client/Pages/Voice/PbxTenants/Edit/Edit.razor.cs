/*
 * Code-behind for the page that adds or edits a PBX tenant within a package, with the package and
 * item taken from the packageId and id query values. On start it requests the linkable
 * organizations and, in edit mode, the tenant row at the same time. It copies that row into a
 * PbxTenantEditUi model for the form, then loads the Teams app, the org read-only flag and the
 * extension stats one after another. Save and delete call the voice controller and go back to the
 * list on success. The Teams app actions each ask for confirmation, hold a shared busy flag and
 * replace the local app with the server's result, while the open methods show modals through
 * component fields.
 */
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Pages.Voice.PbxTenants.Edit.Components;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Controllers.Voice;
using TalleRex.Core.WebPortal.Dto.Voice;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Voice.PbxTenants.Edit;

#region Razor Class
[Authorize]
[Layout(typeof(MainLayout))]
[Route("/voice/pbx-tenants/edit")]
public partial class Edit : ComponentBase
{
    #endregion
    #region Parameters
    /// <summary>The owning package — from query <c>?packageId=…</c>.</summary>
    [Parameter, SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }

    /// <summary>PBX tenant item id from query (<c>id=</c>); <c>0</c> for add mode.</summary>
    [Parameter, SupplyParameterFromQuery(Name = "id")]
    public int ItemId { get; set; }
    #endregion
    #region Injects
    /// <summary>
    /// Used for every toast and confirm dialog through the helper extension methods below.
    /// </summary>
    [Inject] protected IJSRuntime JS { get; set; } = default!;
    [Inject] protected IVoicePbxController VoicePbxController { get; set; } = default!;
    [Inject] protected IOrganizationSharedController OrgSharedController { get; set; } = default!;
    [Inject] protected NavigationManager NavigationManager { get; set; } = default!;
    #endregion
    #region Fields
    /// <summary>
    /// SaveAsync dereferences this with the null-forgiving operator once _model exists, so the form
    /// reference must be set before a save can run.
    /// </summary>
    EditForm? _form;
    /// <summary>
    /// Stays null until OnInitializedAsync builds it, and stays null if the tenant is not found or
    /// loading throws first.
    /// </summary>
    PbxTenantEditUi? _model;
    /// <summary>
    /// Set only for the length of SaveAsync, and reset in its finally block even after a redirect.
    /// </summary>
    bool _isSaving;
    bool _isDeleting;
    /// <summary>
    /// Remains false in add mode, because LoadOrgReadOnlyAsync is only called when ItemId is
    /// greater than 0.
    /// </summary>
    bool _isOrgReadOnly;
    /// <summary>
    /// Null means no app is linked, the load failed, or the app was just unlinked.
    /// </summary>
    PbxTeamsAppUi? _teamsApp;
    /// <summary>
    /// One flag shared by create, rotate and unlink, so a running Teams action shows the others as
    /// busy too.
    /// </summary>
    bool _isTeamsBusy;
    LinkExistingTeamsAppModalDialog? _linkExistingModal;

    /// <summary>Aggregates for the Extensions section; <c>null</c> while loading.</summary>
    PbxTenantExtensionStatsUi? _stats;

    /// <summary>True while the stats block is (re)loading — disables the stat buttons.</summary>
    bool _isStatsBusy;

    /// <summary>Modal listing the linked extensions.</summary>
    LinkedExtensionsModalDialog? _linkedExtensionsModal;

    /// <summary>Modal listing the unlinked extensions.</summary>
    UnlinkedExtensionsModalDialog? _unlinkedExtensionsModal;

    /// <summary>Modal listing the misconfigured extensions.</summary>
    MisconfiguredExtensionsModalDialog? _misconfiguredExtensionsModal;

    /// <summary>Organizations available for linking to the tenant.</summary>
    IReadOnlyList<DropdownSelectorItem<int?>> _orgItems = Array.Empty<DropdownSelectorItem<int?>>();
    #endregion
    #region Lifecycle
    /// <summary>Loads available orgs and — in edit mode — the tenant row; redirects back if the item no longer exists.</summary>
    protected override async Task OnInitializedAsync()
    {
        try
        {
            // Started without awaiting so the org request overlaps the tenant fetch, and awaited
            // later. The current item id is passed only in edit mode and null in add mode.
            var orgsTask = VoicePbxController.GetAvailableOrgsForTenant(PackageId, ItemId > 0 ? ItemId : null);

            if (ItemId > 0)
            {
                PbxTenantUi? tenant = await VoicePbxController.GetPbxTenant(PackageId, ItemId);
                // A missing tenant shows an error toast, goes back to the list and returns at
                // once, so neither the org list nor any later section is loaded.
                if (tenant == null)
                {
                    await JS.ToastError(LocalizationHelper.Localize<Edit>(this, "Error_NotFound"));
                    RedirectBack();
                    return;
                }

                // Nullable fields get defaults for the form: ExtensionStart and ExtensionEnd
                // become 0, and AlertEmail, Note and ExpirationDate become empty strings. All Max
                // limits are copied as they are.
                _model = new PbxTenantEditUi
                {
                    Id = tenant.Id,
                    OrgItemId = tenant.OrgItemId,
                    TenantCode = tenant.TenantCode,
                    TenantName = tenant.TenantName,
                    ExtensionStart = tenant.ExtensionStart ?? 0,
                    ExtensionEnd = tenant.ExtensionEnd ?? 0,
                    IsDisabled = tenant.IsDisabled,
                    AlertEmail = tenant.AlertEmail ?? string.Empty,
                    Note = tenant.Note ?? string.Empty,
                    ExpirationDate = tenant.ExpirationDate ?? string.Empty,
                    MaxExtensions = tenant.MaxExtensions,
                    MaxChannels = tenant.MaxChannels,
                    MaxInboundChannels = tenant.MaxInboundChannels,
                    MaxOutboundChannels = tenant.MaxOutboundChannels,
                    MaxAnyChannels = tenant.MaxAnyChannels,
                    MaxVirtualExtensions = tenant.MaxVirtualExtensions,
                    MaxExternalAgents = tenant.MaxExternalAgents,
                    MaxFaxChannels = tenant.MaxFaxChannels,
                    MaxIvrs = tenant.MaxIvrs,
                    MaxHunts = tenant.MaxHunts,
                    MaxConferences = tenant.MaxConferences,
                    MaxQueues = tenant.MaxQueues,
                    MaxDisas = tenant.MaxDisas,
                    MaxVoicemails = tenant.MaxVoicemails,
                    MaxCampaigns = tenant.MaxCampaigns,
                    MaxDids = tenant.MaxDids,
                    MaxMediaFiles = tenant.MaxMediaFiles,
                    MaxConditions = tenant.MaxConditions,
                    MaxPagings = tenant.MaxPagings,
                    MaxFlows = tenant.MaxFlows,
                    MaxCustoms = tenant.MaxCustoms,
                    MaxFeatures = tenant.MaxFeatures,
                    MaxShortNumbers = tenant.MaxShortNumbers,
                    MaxCallerIdBlacklist = tenant.MaxCallerIdBlacklist,
                    MaxAgiScripts = tenant.MaxAgiScripts,
                    MaxConduits = tenant.MaxConduits,
                    MaxPhonebooks = tenant.MaxPhonebooks,
                    MaxProvisioning = tenant.MaxProvisioning,
                };
            }
            else
            {
                // Add mode starts from the model's default values.
                _model = new PbxTenantEditUi();
            }

            var orgs = await orgsTask;
            // Each org becomes a dropdown item whose value is its OrgItemId and whose label is its
            // Name.
            _orgItems = orgs
                .Select(o => new DropdownSelectorItem<int?>(o.OrgItemId, o.Name))
                .ToList();

            // These run in sequence: Teams app, then org read-only flag, then stats. Each handles
            // its own errors, so a failure in one does not stop the next or reach the catch below.
            if (ItemId > 0)
            {
                await LoadTeamsAppAsync();
                await LoadOrgReadOnlyAsync();
                await LoadExtensionStatsAsync();
            }
        }
        catch (Exception ex)
        {
            // Only failures from the tenant fetch, the org request or the model build land here.
            // The page then keeps whatever fields were already set.
            await ErrorHelper.ToastError(JS, ex);
        }
    }
    #endregion

    #region Methods
    /// <summary>
    /// Reads the linked org's <c>AppPermissionsReadOnly</c> flag via the cached controller;
    /// it is passed on to the voice-policies panel. Best-effort — any failure leaves it <c>false</c>.
    /// </summary>
    private async Task LoadOrgReadOnlyAsync()
    {
        // Without a loaded model or a linked org the flag is false, and no settings request is
        // made.
        if (_model?.OrgItemId == null) { _isOrgReadOnly = false; return; }
        try
        {
            // Called only while the page starts, so the flag reflects the org stored with the
            // tenant. Picking another org in the form does not reload it here.
            var orgSettings = await OrgSharedController.GetOrganizationO365SettingsCashed(_model.OrgItemId.Value);
            _isOrgReadOnly = orgSettings?.AppPermissionsReadOnly ?? false;
        }
        catch { _isOrgReadOnly = false; }
    }

    /// <summary>
    /// Submits the form. On add, creates the tenant; on edit, updates it. Shows a success toast
    /// and redirects back to the list.
    /// </summary>
    private async Task SaveAsync()
    {
        // Returns without setting the busy flag when the model never loaded or validation fails.
        if (_model == null || !await _form!.Validate()) return;

        // The re-render before the await lets the saving state show while the request runs.
        _isSaving = true;
        StateHasChanged();
        try
        {
            // ItemId from the query, not _model.Id, decides between update and add.
            if (ItemId > 0)
            {
                await VoicePbxController.UpdatePbxTenant(PackageId, _model);
                await JS.ToastSuccess(LocalizationHelper.Localize<Edit>(this, "Success_Updated", _model.TenantName));
            }
            else
            {
                // The add toast uses the name returned by the server rather than the form value.
                PbxTenantUi created = await VoicePbxController.AddPbxTenant(PackageId, _model);
                await JS.ToastSuccess(
                    LocalizationHelper.Localize<Edit>(this, "Success_Added", created.TenantName));
            }
            // Reached only when the call succeeds. On an exception the user stays on the form with
            // their input kept.
            RedirectBack();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex);
        }
        finally
        {
            _isSaving = false;
            StateHasChanged();
        }
    }

    /// <summary>Confirms with the user, then deletes the tenant and redirects back to the list.</summary>
    private async Task DeleteAsync()
    {
        // The confirm text takes the name from _model, which can be null if the model never
        // loaded.
        if (!await JsHelper.Confirm(JS, LocalizationHelper.Localize<Edit>(this, "Confirm_Delete",
                _model?.TenantName)))
            return;

        _isDeleting = true;
        StateHasChanged();
        try
        {
            // Deletes by the query ItemId.
            await VoicePbxController.DeletePbxTenant(PackageId, ItemId);
            await JS.ToastSuccess(LocalizationHelper.Localize<Edit>(this, "Success_Deleted", _model?.TenantName));
            RedirectBack();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex);
        }
        finally
        {
            _isDeleting = false;
            StateHasChanged();
        }
    }

    /// <summary>Navigates back to the items list, preserving the current <c>packageId</c>.</summary>
    private void RedirectBack()
        => NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.SpaceVoicePbxTenants_Index,
            packageId: PackageId), forceLoad: false);

    /// <summary>
    /// Loads the app linked to the tenant. On failure it shows an error toast and clears the app,
    /// so the section renders as if none were linked.
    /// </summary>
    private async Task LoadTeamsAppAsync()
    {
        try
        {
            _teamsApp = await VoicePbxController.GetTeamsApp(PackageId, ItemId);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex); _teamsApp = null;
        }
    }

    private async Task CreateTeamsAppAsync()
    {
        // Returns before the busy flag is set if the user cancels.
        if (!await JsHelper.Confirm(JS, LocalizationHelper.Localize<Edit>(this, "Confirm_CreateTeamsApp"))) return;
        _isTeamsBusy = true; StateHasChanged();
        try
        {
            // The local app is replaced with the created one that the server returns.
            _teamsApp = await VoicePbxController.CreateTeamsApp(PackageId, ItemId);
            await JS.ToastSuccess(LocalizationHelper.Localize<Edit>(this, "Success_TeamsAppCreated"));
        }
        catch (Exception ex) { await ErrorHelper.ToastError(JS, ex); }
        finally { _isTeamsBusy = false; StateHasChanged(); }
    }

    /// <summary>
    /// Does nothing while the modal field is null, and the same holds for the three extension modal
    /// openers below.
    /// </summary>
    private async Task OpenLinkExistingModal()
    {
        if (_linkExistingModal != null) await _linkExistingModal.OpenAsync();
    }

    /// <summary>
    /// Callback that receives the app chosen in the link modal. It stores that app and re-renders,
    /// then returns a completed task because no work is awaited.
    /// </summary>
    private Task OnTeamsAppLinked(PbxTeamsAppUi linked)
    {
        _teamsApp = linked;
        StateHasChanged();
        return Task.CompletedTask;
    }

    private async Task UnlinkTeamsAppAsync()
    {
        if (!await JsHelper.Confirm(JS, LocalizationHelper.Localize<Edit>(this, "Confirm_UnlinkTeamsApp"))) return;
        _isTeamsBusy = true; StateHasChanged();
        try
        {
            await VoicePbxController.UnlinkTeamsApp(PackageId, ItemId);
            // Cleared only after the server call succeeds. On failure the old app stays shown.
            _teamsApp = null;
            await JS.ToastSuccess(LocalizationHelper.Localize<Edit>(this, "Success_TeamsAppUnlinked"));
        }
        catch (Exception ex) { await ErrorHelper.ToastError(JS, ex); }
        finally { _isTeamsBusy = false; StateHasChanged(); }
    }

    // ===== Extensions stats =====

    /// <summary>
    /// Loads the Extensions-section aggregates. On failure sets an empty <c>_stats</c> so the
    /// section renders the "PBX unreachable" banner instead of staying on the loading state.
    /// </summary>
    private async Task LoadExtensionStatsAsync()
    {
        // The busy flag and re-render come first so the stat buttons are disabled during the
        // request, including on reloads.
        _isStatsBusy = true;
        StateHasChanged();
        try
        {
            // On success the server's aggregates replace the previous stats.
            _stats = await VoicePbxController.GetTenantExtensionStats(PackageId, ItemId);
        }
        catch (Exception ex)
        {
            _stats = new PbxTenantExtensionStatsUi();
            await ErrorHelper.ToastError(JS, ex);
        }
        finally
        {
            _isStatsBusy = false;
            StateHasChanged();
        }
    }

    private async Task OpenLinkedExtensionsModal()
    {
        if (_linkedExtensionsModal != null) await _linkedExtensionsModal.OpenAsync();
    }

    private async Task OpenUnlinkedExtensionsModal()
    {
        if (_unlinkedExtensionsModal != null) await _unlinkedExtensionsModal.OpenAsync();
    }

    private async Task OpenMisconfiguredExtensionsModal()
    {
        if (_misconfiguredExtensionsModal != null) await _misconfiguredExtensionsModal.OpenAsync();
    }


    /// <summary>
    /// Asks for confirmation, then asks the server to rotate the Teams app secret for this tenant.
    /// </summary>
    private async Task RotateTeamsAppAsync()
    {
        if (!await JsHelper.Confirm(JS, LocalizationHelper.Localize<Edit>(this, "Confirm_RotateTeamsAppSecret"))) return;
        _isTeamsBusy = true; StateHasChanged();
        try
        {
            // The app that the rotate call returns replaces the local one, so the section shows
            // the server's state after rotation.
            _teamsApp = await VoicePbxController.RotateTeamsApp(PackageId, ItemId);
            await JS.ToastSuccess(LocalizationHelper.Localize<Edit>(this, "Success_TeamsAppSecretRotated"));
        }
        catch (Exception ex) { await ErrorHelper.ToastError(JS, ex); }
        finally { _isTeamsBusy = false; StateHasChanged(); }
    }

    #endregion
}
