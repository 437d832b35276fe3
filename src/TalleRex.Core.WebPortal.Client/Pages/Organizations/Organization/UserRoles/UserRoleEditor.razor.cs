/*
 * Edits one user role definition, or a role template when TemplateMode is set, through the two-way
 * bound Model and ModelChanged parameters. First initialization loads the reference lists in
 * parallel: license offers always, and outside template mode also shared folders, mailbox types,
 * service levels, mailbox accounts and self-service templates. Per-role state (template choice,
 * dirty-check baselines, password request flag and Intune apps) is rebuilt by LoadModelStateAsync
 * whenever a different Model object arrives. Applying a self-service template copies its values
 * into Model, and JSON snapshots of those values decide whether overwriting needs a confirmation.
 * Edit handlers change Model in place and then raise ModelChanged; validation of Conditions is
 * tracked through the cascading EditContext, which Dispose unsubscribes from.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.CreateControls;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Components.Alert;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.TextInput;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.EnterpriseStorage;
using TalleRex.Core.WebPortal.Controllers.MicrosoftOnline;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.UserRoles;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.EnterpriseStorage;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.CreateUser;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.O365Offers;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.UserRoles
{
    public partial class UserRoleEditor : ComponentBase, IDisposable
    {
        private SendToControl _sendToControl = default!;
        private SectionSharePointPermissions? _siteListPermissions;
        private DropdownSelectorItem<string>[]? _licenseOffers;
        private DropdownSelectorItem<int>[]? _serviceLevelItems;
        private DropdownSelectorItem<string>[]? _mailboxAccountItems;
        private List<IntuneAppOrgUi>? _orgIntuneApps;
        /// <summary>
        /// The Model instance that LoadModelStateAsync last ran for. It is compared by reference,
        /// so handing in a new object rebuilds the per-role state, while changes made to the same
        /// object do not.
        /// </summary>
        private UserRoleDefinitionUi? _stateLoadedFor;
        /// <summary>
        /// Set at the end of OnInitializedAsync, even when loading failed. Parameter updates that
        /// arrive while the first load is still awaiting therefore do not start their own loads.
        /// </summary>
        private bool _initialized;
        /// <summary>
        /// Becomes true once a templates request ends, whether it succeeded, was denied or failed.
        /// </summary>
        private bool _selfServiceTemplatesLoaded;
        /// <summary>
        /// Null means no template is applied. The dropdown's 0 item stands for this state.
        /// </summary>
        private int? _selectedTemplateId;
        /// <summary>
        /// The name copied in from the applied template, used to tell whether the user has since
        /// renamed the role.
        /// </summary>
        private string? _appliedTemplateName;
        private string? _nameBeforeTemplate;
        /// <summary>
        /// True while the edit context holds validation messages for the Conditions field.
        /// </summary>
        private bool _conditionsRefused;
        private bool _foldersLoaded;
        /// <summary>
        /// Pairs of mailbox type number and localized label. In template mode they come from the
        /// fixed TemplateMailboxTypes list, otherwise from the server.
        /// </summary>
        private (int, string)[]? _availableTypes;
        private bool _shouldSendPasswordRequest;
        private IntuneAppsList? _intuneAppsRef;
        /// <summary>
        /// The component changes this object in place and raises ModelChanged after each edit, so
        /// the parent sees the same instance.
        /// </summary>
        [Parameter]
        public UserRoleDefinitionUi Model { get; set; } = default!;
        [Parameter]
        public EventCallback<UserRoleDefinitionUi> ModelChanged { get; set; }
        [Parameter] 
        public int OrgItemId { get; set; }
        [Parameter]
        public int PackageId { get; set; }
        [Parameter]
        public bool TemplateMode { get; set; }
        [Parameter]
        public UserRoleOptionsUi Options { get; set; } = new UserRoleOptionsUi();

        [Parameter]
        public EventCallback OnCompareWithTemplate { get; set; }
        [Parameter]
        public EventCallback OnStopFollowingTemplate { get; set; }
        [Parameter]
        public bool TemplateActionBusy { get; set; }
        public int? SelectedTemplateId => _selectedTemplateId;

        // Mailbox types offered when a template is edited
        private static readonly ExchangeAccountType[] TemplateMailboxTypes =
        [
            ExchangeAccountType.UserMailbox, ExchangeAccountType.SharedMailbox, ExchangeAccountType.EquipmentMailbox, ExchangeAccountType.RoomMailbox
        ];

        private ExchangeAccountOptions GroupsOptions { get; } = new()
        {
            SecurityGroups = true
        };

        private ExchangeAccountOptions DListsOptions { get; } = new()
        {
            OnlineDistributionLists = true
        };

        private ExchangeAccountOptions Microsoft365GroupsOptions { get; } = new()
        {
            Microsoft365Groups = true
        };

        private IEnumerable<SystemFileUi> _folders = [];
        private List<IntuneAppOrgUi> _userRoleIntuneApps = [];
        private UserRoleDefinitionUi[] _selfServiceTemplates = [];
        private DropdownSelectorItem<int>[] _selfServiceTemplateItems = [];
        /// <summary>
        /// Non-blank entries from the LeftOut list of the last template resolve response; cleared
        /// whenever the role state or the template choice resets.
        /// </summary>
        private List<string> _leftOut = [];
        /// <summary>
        /// JSON snapshot of the template-copyable fields, taken after each load, template apply or
        /// blank start. The second field is the same snapshot with Name set to null.
        /// </summary>
        private string _templateBaseline = string.Empty;
        private string _templateBaselineNoName = string.Empty;

        /// <summary>
        /// Rebuilt on every access; the folder name serves as both key and label.
        /// </summary>
        private DropdownSelectorItem<string>[] SharedFolders => _folders.Select(x => new DropdownSelectorItem<string>(x.Name, x.Name)).ToArray();

        /// <summary>
        /// Key and label are both the localized permission name, so the value stored in
        /// SharedFoldersPermission is that localized text.
        /// </summary>
        private DropdownSelectorItem<string>[] FolderAccessTypes => System.Enum.GetValues<FolderPermissionType>()
            .Select(x => new DropdownSelectorItem<string>(x.Localize(), x.Localize()))
            .ToArray();

        /// <summary>
        /// An offer without DisplayNameExtra gets an empty label.
        /// </summary>
        private static DropdownSelectorItem<string> BuildLicenseOfferItem(O365OfferRow offer) => new(offer.OfferId, offer.DisplayNameExtra ?? "");

        private async Task OnChanged()
        {
            await ModelChanged.InvokeAsync(Model);
        }

        [CascadingParameter] private EditContext? EditContext { get; set; }
        private EditContext? _subscribedEditContext;

        /// <summary>
        /// Subscribes only when an edit context is cascaded. The instance is kept so that Dispose
        /// unsubscribes from the same one.
        /// </summary>
        protected override void OnInitialized()
        {
            if (EditContext is not null)
            {
                _subscribedEditContext = EditContext;
                EditContext.OnValidationStateChanged += OnValidationStateChanged;
            }
        }

        /// <summary>
        /// Checks messages only for the Conditions field of the context's model. InvokeAsync runs
        /// the re-render through the component's dispatcher.
        /// </summary>
        private void OnValidationStateChanged(object? sender, ValidationStateChangedEventArgs e)
        {
            if (_subscribedEditContext is null)
            {
                return;
            }
            FieldIdentifier field = new(_subscribedEditContext.Model, nameof(UserRoleDefinitionUi.Conditions));
            _conditionsRefused = _subscribedEditContext.GetValidationMessages(field).Any();
            InvokeAsync(StateHasChanged);
        }

        public void Dispose()
        {
            if (_subscribedEditContext is not null)
            {
                _subscribedEditContext.OnValidationStateChanged -= OnValidationStateChanged;
            }
        }

        /// <summary>
        /// Returns a localized message or null. A Location value must parse as an invariant-culture
        /// integer, so "12" passes and "abc" or an empty value fails. Any other type needs 1 to 50
        /// characters after trimming, so a 50-character value passes and a 51-character one gets
        /// ConditionValueTooLong.
        /// </summary>
        private string? GetConditionError(UserRoleCondition condition)
        {
            string raw = condition.Value?.Trim() ?? string.Empty;
            if (condition.Type == UserRoleConditionType.Location)
            {
                return int.TryParse(raw, NumberStyles.Integer, CultureInfo.InvariantCulture, out _) ? null : L["LocationRequired"];
            }
            if (raw.Length == 0)
            {
                return L["ConditionValueRequired"];
            }
            return raw.Length > 50 ? L["ConditionValueTooLong"] : null;
        }

        /// <summary>
        /// Starts the new condition with the first type no other condition uses and an empty value.
        /// </summary>
        private async Task AddCondition()
        {
            Model.Conditions.Add(new UserRoleCondition
            {
                Type = GetRemainingTypes().FirstOrDefault(),
                Value = string.Empty
            });
            await ModelChanged.InvokeAsync(Model);
            StateHasChanged();
        }

        /// <summary>
        /// Types taken by other conditions, to disable in this condition's type dropdown.
        /// Conditions that share this condition's type are not counted, so its own type stays
        /// selectable.
        /// </summary>
        private UserRoleConditionType[] GetDisabledTypes(UserRoleCondition condition)
        {
            return Model.Conditions.Where(c => c.Type != condition.Type).Select(c => c.Type).ToArray();
        }

        /// <summary>
        /// All condition types minus the ones already used. Location is dropped in template mode,
        /// so with one condition of some type X a template role is offered every type except X and
        /// Location.
        /// </summary>
        private UserRoleConditionType[] GetRemainingTypes()
        {
            if (Model is null)
            {
                return [];
            }
            IEnumerable<UserRoleConditionType> all = System.Enum.GetValues<UserRoleConditionType>()
                .Where(t => !TemplateMode || t != UserRoleConditionType.Location);
            UserRoleConditionType[] used = Model.Conditions.Select(c => c.Type).ToArray();
            return all.Except(used).ToArray();
        }

        /// <summary>
        /// The loads run concurrently. Each reference-data wrapper catches its own errors and the
        /// templates load handles its own, so Task.WhenAll completes even when a list fails. Model
        /// state loads after the lists, and at most one toast reports the collected failures. The
        /// outer catch covers errors from LoadModelStateAsync.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            try
            {
                List<Exception> failures = [];
                List<Task> loads =
                [
                    LoadReferenceDataAsync(LoadLicenseOffersAsync, failures)
                ];
                if (TemplateMode)
                {
                    // Template mode skips the server request and offers the fixed set of template
                    // mailbox types.
                    _availableTypes = TemplateMailboxTypes.Select(t => ((int)t, t.Localize())).ToArray();
                }
                else
                {
                    if (Options.CloudFoldersSectionVisible)
                    {
                        loads.Add(LoadReferenceDataAsync(LoadSharedFoldersAsync, failures));
                    }
                    loads.Add(LoadReferenceDataAsync(LoadMailboxTypesAsync, failures));
                    loads.Add(LoadReferenceDataAsync(LoadServiceLevelsAsync, failures));
                    loads.Add(LoadReferenceDataAsync(LoadMailboxAccountsAsync, failures));
                    loads.Add(LoadSelfServiceTemplatesAsync());
                }
                await Task.WhenAll(loads);

                await LoadModelStateAsync();
                await ReportLoadFailureAsync(failures);
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(JS, ex, L["LoadFailed"], 5000);
            }
            _initialized = true;
            await base.OnInitializedAsync();
        }

        /// <summary>
        /// Runs one list load. Access-denied errors are only logged, and any other error is added
        /// to the shared failures list instead of being thrown.
        /// </summary>
        private static async Task LoadReferenceDataAsync(Func<Task> load, List<Exception> failures)
        {
            try
            {
                await load();
            }
            catch (Exception ex) when (ErrorHelper.IsAccessDenied(ex))
            {
                // The peer has limited rights and this list is not part of them; the page stays usable
                Console.WriteLine("User Role editor: a list was not loaded, the peer has no permission for it. " + ex.Message);
            }
            catch (Exception ex)
            {
                failures.Add(ex);
            }
        }

        /// <summary>
        /// Shows only the first collected failure, so several failed lists produce a single toast.
        /// </summary>
        private async Task ReportLoadFailureAsync(List<Exception> failures)
        {
            if (failures.Count > 0)
            {
                await ErrorHelper.ToastError(JS, failures[0], L["LoadFailed"], 5000);
            }
        }

        private async Task LoadLicenseOffersAsync()
        {
            O365OfferRow[] offers = await MicrosoftOnlineSharedController.GetHostingPlanAddonsOffers();
            _licenseOffers = offers.Select(BuildLicenseOfferItem).ToArray();
        }

        private async Task LoadSharedFoldersAsync()
        {
            // The flag is set before the request, so a parameters pass that arrives during the
            // await does not start a second load, and a failed request is not tried again.
            _foldersLoaded = true;
            _folders = await EnterpriseStorageFoldersController.GetEnterpriseSharedFoldersFast(OrgItemId);
        }

        private async Task LoadMailboxTypesAsync()
        {
            ExchangeAccountType[] availableTypes = await MailboxController.GetExchangeOnlineMailboxTypes(PackageId);
            _availableTypes = availableTypes.Select(t => ((int)t, t.Localize())).ToArray();
        }

        /// <summary>
        /// Runs on every parameter update. The folders branch covers the folders section becoming
        /// visible after initialization. The second branch rebuilds per-role state only when a
        /// different Model object is passed in.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            // The folders list can load later on the edit page; pick it when it arrives
            if (_initialized && !TemplateMode && !_foldersLoaded && Options.CloudFoldersSectionVisible)
            {
                List<Exception> failures = [];
                await LoadReferenceDataAsync(LoadSharedFoldersAsync, failures);
                await ReportLoadFailureAsync(failures);
            }

            if (_initialized && !ReferenceEquals(Model, _stateLoadedFor))
            {
                try
                {
                    // Templates are only offered for a new role
                    if (!TemplateMode && Model?.Id == 0)
                    {
                        await LoadSelfServiceTemplatesAsync();
                    }

                    await LoadModelStateAsync();
                }
                catch (Exception ex)
                {
                    await ErrorHelper.ToastError(JS, ex, L["LoadFailed"], 5000);
                }
            }
            await base.OnParametersSetAsync();
        }

        /// <summary>
        /// State that depends on the current Model: template selection, password request and Intune apps
        /// </summary>
        private async Task LoadModelStateAsync()
        {
            _stateLoadedFor = Model;
            _selectedTemplateId = null;
            _leftOut = [];
            _appliedTemplateName = null;
            _nameBeforeTemplate = null;
            if (Model is not null)
            {
                Model.MailboxType = NormalizeRegularMailboxType(Model.MailboxType);
            }
            ResetTemplateBaseline();
            if (Model is null)
            {
                return;
            }
            _shouldSendPasswordRequest = Model.SendPasswordRequestToEmail || Model.SendPasswordRequestToMobile;

            if (!TemplateMode && Options.IntuneAppsVisible)
            {
                // The organization apps are loaded once
                _orgIntuneApps ??= await ApplicationsController.GetOrgIntuneApps(OrgItemId);
                // Only apps present in the organization list are shown; ids in Model.IntuneOrgApps
                // that the list lacks are left out.
                _userRoleIntuneApps = [.. _orgIntuneApps.Where(a => Model.IntuneOrgApps.Contains(a.Id))];

                // The picker loads its own list; render it with the chosen apps once the data is there
                StateHasChanged();
                if (_intuneAppsRef is not null)
                {
                    await _intuneAppsRef.Reload();
                }
            }
        }

        /// <summary>
        /// Fetches the levels and the required flag concurrently. A null level list gives an empty
        /// dropdown and no default. If the level is not required, a 0 placeholder item comes first.
        /// For example, levels 7 and 9 with required true give items [7, 9], and a ServiceLevelId
        /// of 0 becomes 7. With required false the items are [0, 7, 9] and the id stays 0.
        /// </summary>
        private async Task LoadServiceLevelsAsync()
        {
            Task<ServiceLevelUi[]> serviceLevelsTask = OrganizationSharedController.GetOrganizationServiceLevels(OrgItemId);
            Task<bool> isRequiredTask = OrganizationSharedController.IsServiceLevelRequired(PackageId, OrgItemId);
            await Task.WhenAll(serviceLevelsTask, isRequiredTask);

            ServiceLevelUi[]? serviceLevels = await serviceLevelsTask;
            if (serviceLevels is null)
            {
                _serviceLevelItems = [];
                return;
            }
            List<DropdownSelectorItem<int>> items = [];
            bool required = await isRequiredTask;
            if (!required)
            {
                items.Add(new DropdownSelectorItem<int>(0, L["SelectServiceLevel"]));
            }
            items.AddRange(serviceLevels.Select(s => new DropdownSelectorItem<int>(s.LevelId, s.LevelName)));
            _serviceLevelItems = items.ToArray();

            // A required service level defaults to the first one when none is set
            if (required && Model is not null && Model.ServiceLevelId == 0 && items.Count > 0)
            {
                Model.ServiceLevelId = items[0].Key;
                await ModelChanged.InvokeAsync(Model);
            }
        }

        private async Task OnServiceLevelSelected(int value)
        {
            if (Model is null)
            {
                return;
            }
            Model.ServiceLevelId = value;
            await ModelChanged.InvokeAsync(Model);
        }

        /// <summary>
        /// Templates that can be picked for a new role
        /// </summary>
        private async Task LoadSelfServiceTemplatesAsync()
        {
            try
            {
                _selfServiceTemplates = await UserRolesController.GetSelfServiceTemplates(OrgItemId, PackageId);
                List<DropdownSelectorItem<int>> items = [new DropdownSelectorItem<int>(0, L["StartFromTemplate_None"])];
                items.AddRange(_selfServiceTemplates.Select(t => new DropdownSelectorItem<int>(t.Id, t.Name)));
                _selfServiceTemplateItems = items.ToArray();
            }
            catch (Exception ex) when (ErrorHelper.IsAccessDenied(ex))
            {
                // Without permission for the templates none are offered
                _selfServiceTemplates = [];
                _selfServiceTemplateItems = [];
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(JS, ex, L["LoadFailed"], 5000);
            }
            finally
            {
                _selfServiceTemplatesLoaded = true;
            }
        }

        /// <summary>
        /// Picks a template or goes back to a blank role; nothing is stored until the wizard is saved
        /// </summary>
        private async Task OnTemplateSelected(int value)
        {
            if (Model is null || value == (_selectedTemplateId ?? 0))
            {
                return;
            }
            if (value == 0)
            {
                await StartBlankAsync();
            }
            else
            {
                await ApplyTemplateAsync(value);
            }
        }

        /// <summary>
        /// The dirty check leaves out Name because the name survives. If the user cancels, the
        /// component re-renders with its selection state unchanged.
        /// </summary>
        private async Task StartBlankAsync()
        {
            if (Model is null)
            {
                return;
            }
            if (IsDirty(includeName: false) && !await JsHelper.Confirm(JS, L["Confirm_StartBlank"]))
            {
                StateHasChanged();
                return;
            }
            // If the name still equals the template's name, the name typed before the template
            // comes back. For example, typed "Sales", then a template named "Staff", then blank
            // gives "Sales". A name the user changed after applying the template is kept.
            string? name = string.Equals(Model.Name, _appliedTemplateName, StringComparison.Ordinal) ? _nameBeforeTemplate : Model.Name;
            // Resets every template-copyable field to the defaults of a new role, including Name,
            // which is why the name is set afterwards.
            ClearTemplateValues();
            Model.Name = name;
            _selectedTemplateId = null;
            _appliedTemplateName = null;
            _nameBeforeTemplate = null;
            _leftOut = [];
            ResetTemplateBaseline();
            await ModelChanged.InvokeAsync(Model);
            StateHasChanged();
        }

        /// <summary>
        /// The dirty check includes Name because the template replaces it. The template name for
        /// messages comes from the loaded list, or is empty if the id is not in it. A failed or
        /// empty resolve shows a toast and leaves the role unchanged.
        /// </summary>
        private async Task ApplyTemplateAsync(int templateId)
        {
            if (Model is null)
            {
                return;
            }
            string templateName = _selfServiceTemplates.FirstOrDefault(t => t.Id == templateId)?.Name ?? string.Empty;
            if (IsDirty(includeName: true) && !await JsHelper.Confirm(JS, LocalizationHelper.LocalizeFormat<UserRoleEditor>(this, "Confirm_ReplaceWithTemplate", templateName)))
            {
                StateHasChanged();
                return;
            }

            UserRoleTemplateResolveUi? resolved;
            try
            {
                resolved = await UserRolesController.ResolveSelfServiceTemplate(OrgItemId, PackageId, templateId);
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(JS, ex, LocalizationHelper.LocalizeFormat<UserRoleEditor>(this, "TemplateLoadFailed", templateName), 5000);
                StateHasChanged();
                return;
            }
            if (resolved?.Role is null)
            {
                await JsHelper.ToastError(JS, LocalizationHelper.LocalizeFormat<UserRoleEditor>(this, "TemplateLoadFailed", templateName));
                StateHasChanged();
                return;
            }

            // Remember the typed name so that going back to a blank role restores it
            if (!string.Equals(Model.Name, _appliedTemplateName, StringComparison.Ordinal))
            {
                _nameBeforeTemplate = Model.Name;
            }
            ApplyTemplateValues(resolved.Role);
            _selectedTemplateId = templateId;
            _appliedTemplateName = resolved.Role.Name;
            _leftOut = resolved.LeftOut?.Where(s => !string.IsNullOrWhiteSpace(s)).ToList() ?? [];
            // The applied values become the new baseline, so they count as unchanged until the
            // user edits them.
            ResetTemplateBaseline();
            await ModelChanged.InvokeAsync(Model);
            StateHasChanged();
        }

        /// <summary>
        /// Compares a fresh snapshot with the matching baseline as strings. Fields outside
        /// CopyTemplateValues, such as service level, Intune apps and mailbox users, never make the
        /// role dirty.
        /// </summary>
        private bool IsDirty(bool includeName)
        {
            return Model is not null && TemplateSnapshot(Model, includeName) != (includeName ? _templateBaseline : _templateBaselineNoName);
        }

        private void ResetTemplateBaseline()
        {
            _templateBaseline = Model is null ? string.Empty : TemplateSnapshot(Model, includeName: true);
            _templateBaselineNoName = Model is null ? string.Empty : TemplateSnapshot(Model, includeName: false);
        }

        /// <summary>
        /// Copies only the template fields into a new object, so other fields do not affect the
        /// serialized string; list order does affect it.
        /// </summary>
        private static string TemplateSnapshot(UserRoleDefinitionUi model, bool includeName)
        {
            UserRoleDefinitionUi copy = new();
            CopyTemplateValues(model, copy);
            if (!includeName)
            {
                copy.Name = null;
            }
            return Newtonsoft.Json.JsonConvert.SerializeObject(copy);
        }

        /// <summary>
        /// Also recomputes the password request flag from the copied send flags, as
        /// LoadModelStateAsync does.
        /// </summary>
        private void ApplyTemplateValues(UserRoleDefinitionUi source)
        {
            if (Model is null)
            {
                return;
            }
            CopyTemplateValues(source, Model);
            Model.MailboxType = NormalizeRegularMailboxType(Model.MailboxType);
            _shouldSendPasswordRequest = Model.SendPasswordRequestToEmail || Model.SendPasswordRequestToMobile;
        }

        /// <summary>
        /// The delegation mailbox type is shown as a user mailbox
        /// </summary>
        private static int NormalizeRegularMailboxType(int mailboxType)
        {
            return mailboxType == (int)ExchangeAccountType.RegularDelegation ? (int)ExchangeAccountType.UserMailbox : mailboxType;
        }

        /// <summary>
        /// Conditions are rebuilt as new UserRoleCondition objects, so editing the target's
        /// conditions does not change the source's. Null lists in the source become empty lists.
        /// </summary>
        private static void CopyTemplateValues(UserRoleDefinitionUi source, UserRoleDefinitionUi target)
        {
            target.Name = source.Name;
            target.Conditions = (source.Conditions ?? []).Select(c => new UserRoleCondition { Type = c.Type, Value = c.Value }).ToList();
            target.IsVip = source.IsVip;
            target.SendPasswordRequestToEmail = source.SendPasswordRequestToEmail;
            target.SendPasswordRequestToMobile = source.SendPasswordRequestToMobile;
            target.PasswordNeverExpired = source.PasswordNeverExpired;
            target.UserMustChangePassword = source.UserMustChangePassword;
            target.AutoRenewPassword = source.AutoRenewPassword;
            target.SavePassword = source.SavePassword;
            target.ExcludeFromInactivityReport = source.ExcludeFromInactivityReport;
            target.ExcludeFromMailchimpSyncing = source.ExcludeFromMailchimpSyncing;
            target.NewAzureAdUser = source.NewAzureAdUser;
            target.ExcludeFromMfaCompliance = source.ExcludeFromMfaCompliance;
            target.ExcludeFromMailboxLogonBlocking = source.ExcludeFromMailboxLogonBlocking;
            target.BlockLocalSignatures = source.BlockLocalSignatures;
            target.MailboxType = source.MailboxType;
            target.LicensesOffers = source.LicensesOffers ?? [];
            target.SecurityGroups = source.SecurityGroups ?? [];
            target.DistributionLists = source.DistributionLists ?? [];
            target.Microsoft365Groups = source.Microsoft365Groups ?? [];
            target.SharedFolders = source.SharedFolders ?? [];
            target.SharedFoldersPermission = source.SharedFoldersPermission;
        }

        private void ClearTemplateValues()
        {
            ApplyTemplateValues(new UserRoleDefinitionUi());
        }

        /// <summary>
        /// Clears the options that do not apply to the role
        /// </summary>
        public static void ClearHiddenSettings(UserRoleDefinitionUi role)
        {
            // Without a new Azure AD user the license and mailbox settings do not apply
            if (!role.NewAzureAdUser)
            {
                role.LicensesOffers = [];
                role.ExcludeFromMfaCompliance = false;
                role.ExcludeFromMailboxLogonBlocking = false;
                role.MailboxType = 0;
                role.DeclaimerId = null;
                role.EmailSignatureId = null;
                role.ReplySignatureId = null;
                role.BlockLocalSignatures = false;
                role.FullAccessUsers = [];
                role.SendAsUsers = [];
                role.SendOnBehalfUsers = [];
            }
        }

        /// <summary>
        /// An account without a primary address uses its Id as key and its display name alone as
        /// label. One with an address uses the address as key and "Name (address)" as label.
        /// </summary>
        private async Task LoadMailboxAccountsAsync()
        {
            ExchangeOnlineAccountUi[] accounts = await MailboxController.GetAccounts(OrgItemId, ExchangeOnlineAccountOptions.Mailboxes);
            _mailboxAccountItems = [.. accounts.Select(a => new DropdownSelectorItem<string>(string.IsNullOrEmpty(a.PrimaryEmailAddress) ? a.Id : a.PrimaryEmailAddress, string.IsNullOrEmpty(a.PrimaryEmailAddress) ? a.DisplayName ?? string.Empty : $"{a.DisplayName} ({a.PrimaryEmailAddress})"))];
        }

        /// <summary>
        /// Names (groups, folders) are entered directly as text, without an accounts request
        /// </summary>
        private static DropdownSelectorItem<string>[] NameItems(string[] names)
        {
            return names.Select(n => new DropdownSelectorItem<string>(n, n)).ToArray();
        }

        /// <summary>
        /// Blank entries are dropped before the set callback writes the property.
        /// </summary>
        private async Task SetNames(IReadOnlyList<string> values, Action<string[]> set)
        {
            set([.. values.Where(v => !string.IsNullOrWhiteSpace(v))]);
            await OnChanged();
        }

        /// <summary>
        /// Trims the value and ignores it when blank or already present, compared
        /// case-insensitively. For example, with current ["Staff"], " staff " is not added.
        /// Otherwise the name is appended as a new array.
        /// </summary>
        private async Task AddName(string value, string[] current, Action<string[]> set)
        {
            string name = value?.Trim();
            if (string.IsNullOrEmpty(name) || current.Contains(name, StringComparer.OrdinalIgnoreCase))
            {
                return;
            }
            set([.. current, name]);
            await OnChanged();
        }

        private async Task OnFullAccessUsersChanged(IReadOnlyList<string> values)
        {
            Model!.FullAccessUsers = [.. values];
            await OnChanged();
        }

        private async Task OnSendAsUsersChanged(IReadOnlyList<string> values)
        {
            Model!.SendAsUsers = [.. values];
            await OnChanged();
        }

        private async Task OnSendOnBehalfUsersChanged(IReadOnlyList<string> values)
        {
            Model!.SendOnBehalfUsers = [.. values];
            await OnChanged();
        }

        private async Task OnLicenseOffersChanged(IReadOnlyList<string> values)
        {
            Model!.LicensesOffers = [.. values];
            await OnChanged();
        }

        private async Task OnSharedFoldersChanged(IReadOnlyList<string> values)
        {
            Model!.SharedFolders = [.. values];
            await OnChanged();
        }

        private async Task OnSharedFoldersPermissionChanged(string value)
        {
            // A null permission is stored as an empty string.
            Model!.SharedFoldersPermission = value ?? string.Empty;
            await OnChanged();
        }

        /// <summary>
        /// Reloads the SharePoint permissions after the role changed
        /// </summary>
        public async Task UserRoleChangedAction()
        {
            if (_siteListPermissions is not null)
            {
                await _siteListPermissions.Reload();
            }

            StateHasChanged();
        }

        /// <summary>
        /// Returns an empty map until mailbox types are loaded. Without a chosen license the user
        /// mailbox type is removed. For example, user and shared types with no license leave only
        /// shared.
        /// </summary>
        private Dictionary<int, string> GetOnlineMailboxTypes()
        {
            if (_availableTypes == null)
            {
                return [];
            }

            IEnumerable<(int, string)> accountTypes;
            // A user mailbox is only offered when a license is chosen
            if (!Model.LicensesOffers.Any())
            {
                accountTypes = _availableTypes.Where(t => t.Item1 != (int)ExchangeAccountType.UserMailbox);
            }
            else
            {
                accountTypes = _availableTypes;
            }
            return GetOnlineMailboxTypes(accountTypes);
        }

        /// <summary>
        /// A type number that appears twice would make ToDictionary throw.
        /// </summary>
        private static Dictionary<int, string> GetOnlineMailboxTypes(IEnumerable<(int, string)> accountTypes)
        {
            return accountTypes.ToDictionary(x => x.Item1, y => y.Item2);
        }

        /// <summary>
        /// Stores only the app ids from the picker's selection.
        /// </summary>
        private async Task IntuneAppsChanged(List<IntuneAppOrgUi> intuneApps)
        {
            Model.IntuneOrgApps = [.. intuneApps.Select(a => a.Id)];
            await ModelChanged.InvokeAsync(Model);
        }

        #region Injections

        [Inject]
        private IUserRolesController UserRolesController { get; set; } = default!;
        [Inject]
        private IOrganizationSharedController OrganizationSharedController { get; set; } = default!;

        [Inject]
        private IApplicationsController ApplicationsController { get; set; } = default!;

        [Inject]
        private IMicrosoftOnlineSharedController MicrosoftOnlineSharedController { get; set; } = default!;

        [Inject]
        private IExchangeOnlineMailboxController MailboxController { get; set; } = default!;

        [Inject]
        private IEnterpriseStorageFoldersController EnterpriseStorageFoldersController { get; set; } = default!;
        [Inject]
        private IJSRuntime JS { get; set; } = default!;
        [Inject]
        private IStringLocalizer<UserRoleEditor> L { get; set; } = default!;
        #endregion
    }
}
