/*
 * Runs the organization's Microsoft 365 security settings page. On initialization it fills the
 * domain and recipient pickers, checks for Exchange Online and loads the settings model. Only when
 * Exchange Online exists and the app permissions are not read-only does it check licenses and run
 * the per-feature state checks. OrgItemId keys the settings, domains and accounts, while PackageId
 * keys the Exchange Online and license lookups. Submitting saves the model and reruns the same
 * gated checks, and each repair action reconfigures one feature and re-checks it. The shared
 * _isLoading flag spans each of these flows, and each feature's IsConfigured/ShowDetails pair
 * drives its panel.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Controllers.Organizations.Microsoft365.Microsoft365Security;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Microsoft365Security;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Microsoft365.Microsoft365Security;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/organizations/microsoft-365/security-settings")]
public partial class Microsoft365SecuritySettings
{
     #region Init Page

     private PageContainerExt _container = null!;

     /// <summary>
     /// Page-level localizer whose keys such as "SuccessMessage.SettingsSaveSuccess" and
     /// "ErrorMessage.SafeLinksSettingsRepair" supply every toast text in this class.
     /// </summary>
     [Inject] private IStringLocalizer<Microsoft365SecuritySettings> Loc { get; set; } = null!;

     /// <summary>
     /// Each enum-specific localizer below translates dropdown option labels, looked up by the enum
     /// member's name as a string key.
     /// </summary>
     [Inject] private IStringLocalizer<Microsoft365SecurityAntiMalwarePolicyFileTypeActionUi> LocAntiMalwarePolicyFileTypeAction { get; set; } = null!;

     [Inject] private IStringLocalizer<Microsoft365SecurityAntiPhishThresholdLevelUi> LocPhishThresholdLevel { get; set; } = null!;

     [Inject] private IStringLocalizer<Microsoft365SecurityAntiPhishAuthenticationFailActionUi> LocAuthenticationFailAction { get; set; } = null!;

     [Inject] private IStringLocalizer<Microsoft365SecurityAntiPhishDmarcQuarantineActionUi> LocDmarcQuarantineAction { get; set; } = null!;

     [Inject] private IStringLocalizer<Microsoft365SecurityAntiPhishDmarcRejectActionUi> LocDmarcRejectAction { get; set; } = null!;

     [Inject] private IStringLocalizer<Microsoft365SecurityAntiPhishImpersonationProtectionStateUi> LocImpersonationProtectionState { get; set; } = null!;

     [Inject] private IStringLocalizer<Microsoft365SecurityAntiPhishMailboxIntelligenceProtectionActionUi> LocMailboxIntelligenceProtectionAction { get; set; } = null!;

     [Inject] private IStringLocalizer<Microsoft365SecurityAntiPhishTargetedDomainProtectionActionUi> LocTargetedDomainProtectionAction { get; set; } = null!;

     [Inject] private IStringLocalizer<Microsoft365SecurityAntiPhishTargetedUserProtectionActionUi> LocTargetedUserProtectionAction { get; set; } = null!;

     [Inject] private IStringLocalizer<Microsoft365SecurityAntiSpamSpamActionUi> LocAntiSpamSpamAction { get; set; } = null!;

     [Inject] private IStringLocalizer<Microsoft365SecurityAntiSpamHighConfidenceSpamActionUi> LocAntiSpamHighConfidenceSpamAction { get; set; } = null!;

     [Inject] private IStringLocalizer<Microsoft365SecurityAntiSpamPhishSpamActionUi> LocAntiSpamPhishSpamAction { get; set; } = null!;

     [Inject] private IStringLocalizer<Microsoft365SecurityAntiSpamBulkSpamActionUi> LocAntiSpamBulkSpamAction { get; set; } = null!;

     [Inject] private IStringLocalizer<Microsoft365SecurityAntiSpamHighConfidencePhishActionUi> LocAntiSpamHighConfidencePhishAction { get; set; } = null!;

     [Inject] private IStringLocalizer<Microsoft365SecurityAntiSpamTestModeActionUi> LocAntiSpamTestModeAction { get; set; } = null!;

     [Inject] private IStringLocalizer<Microsoft365SecurityAntiSpamFilteringOptionUi> LocAntiSpamFilteringOption { get; set; } = null!;

     [Inject] private IJSRuntime JS { get; set; } = null!;

     [Inject] private IExchangeOnlineSharedController ExchangeOnlineSharedController { get; set; } = null!;
     
     [Inject] private IMicrosoft365SecuritySettingsController Microsoft365SecuritySettingsController { get; set; } = null!;

     [Inject] private IDomainSelectorController DomainSelectorController { get; set; } = null!;

     [Inject] private IExchangeAccountController ExchangeAccountController { get; set; } = null!;

     [Inject] private IOrganizationSharedController OrganizationSharedController { get; set; } = null!;

     /// <summary>
     /// Bound from the query string; when the parameter is absent the value stays 0.
     /// </summary>
     [Parameter, SupplyParameterFromQuery(Name = "userId")]
     public int UserId { get; set; }

     /// <summary>
     /// Passed to every settings, domain, account, tenant and repair call, so it selects which
     /// organization the page reads and writes.
     /// </summary>
     [Parameter, SupplyParameterFromQuery(Name = "orgItemId")]
     public int OrgItemId { get; set; }

     /// <summary>
     /// Used only for the Exchange Online existence check and the Safe Links and Standard
     /// Protection license checks.
     /// </summary>
     [Parameter, SupplyParameterFromQuery(Name = "packageId")]
     public int PackageId { get; set; }

     /// <summary>
     /// Set once during initialization and never refreshed, so submit and the repairs reuse the
     /// value read on page load.
     /// </summary>
     private bool _isExchangeOnlineExist { get; set; }

     /// <summary>
     /// Set by initialization, submit and both repairs. Submit and the repairs reset it in a
     /// finally block so the page becomes interactive again even after an error.
     /// </summary>
     private bool _isLoading;

     /// <summary>
     /// Stays false when Exchange Online is missing or permissions are read-only, because the
     /// license lookup is skipped in that case.
     /// </summary>
     private bool IsSafeLinksLicenseExists { get; set; }

     private bool IsStandardProtectionPolicyLicenseExists { get; set; }

     /// <summary>
     /// Assigned only when the Standard Protection license exists, the policy is not yet
     /// initialized and a tenant id is found; otherwise it remains null.
     /// </summary>
     private string? _standardProtectionPortalUrl { get; set; }

     #endregion

     #region Safe Links

     /// <summary>
     /// Result of the last Safe Links state check; submit hides the panel without clearing this
     /// value when Safe Links is turned off.
     /// </summary>
     private bool _safeLinksSettingsIsConfigured { get; set; }

     /// <summary>
     /// Becomes true only after a state check returns without throwing, and false when submit finds
     /// Safe Links disabled.
     /// </summary>
     private bool _safeLinksSettingsShowDetails { get; set; }

     #endregion

     #region Spam Filtering

     private bool _spamFilteringSettingsIsConfigured { get; set; }

     private bool _spamFilteringSettingsShowDetails { get; set; }

     #endregion

     #region Dropdowns Items

     /// <summary>
     /// Assigned only when the domain lookup returns at least one domain; otherwise it keeps its
     /// initial value.
     /// </summary>
     private Select2Item[] _organizationMosDomains { get; set; } = null!;

     #endregion

     #region Standard Protection

     private bool _standardProtectionSettingsIsConfigured { get; set; }

     private bool _standardProtectionSettingsShowDetails { get; set; }

     /// <summary>
     /// Picker values take the form "DisplayName;UserPrincipalName", built in BindDropdownsItems.
     /// </summary>
     private Select2Item[] _organizationO365StandardProtectionTargetedUsersToProtectItems { get; set; } = null!;

     /// <summary>
     /// Picker values are the bare trimmed user principal name.
     /// </summary>
     private Select2Item[] _organizationO365StandardProtectionExcludedSendersItems { get; set; } = null!;

     #endregion

     #region Init Page

     protected override async Task OnInitializedAsync()
     {
          // Set before any await so the first render already shows the loader while the lookups
          // below run.
          _isLoading = true;

          // When the module opens, dropdowns initialize with:
          // 1) accepted domains
          // 2) filtered exchange account addresses
          await BindDropdownsItems();

          // The Exchange Online check must come first, because every feature-specific call below
          // is gated on it.
          _isExchangeOnlineExist = await ExchangeOnlineSharedController.IsExchangeOnlineExists(PackageId);

          // Get Microsoft 365 settings model
          Model = await Microsoft365SecuritySettingsController.GetSecuritySettings(OrgItemId);

          // When permissions are read-only, none of the license or state checks below run, and
          // every feature flag keeps its default of false.
          if (_isExchangeOnlineExist && !Model.AppPermissionsReadOnly)
          {
               IsSafeLinksLicenseExists = await Microsoft365SecuritySettingsController.SafeLinksLicenseExists(PackageId);

               IsStandardProtectionPolicyLicenseExists = await Microsoft365SecuritySettingsController.StandardProtectionPolicyLicenseExists(PackageId);

               // Safe Links needs both a license and the feature enabled in the loaded model. Spam
               // Filtering below checks no license, only its enabled flag.
               if (IsSafeLinksLicenseExists && Model.SafeLinksEnabled)
               {
                    // Bind SafeLinks settings model if current organization has Exchange Online service plan.
                    await BindSafeLinksSettings();
               }

               if (Model.SpamFilteringEnabled)
               {
                    // Bind Spam Filtering settings model if current organization has Exchange Online service plan.
                    await BindSpamFilteringSettings();
               }

               if (IsStandardProtectionPolicyLicenseExists)
               {
                    // The portal link is built only for a policy that is not yet initialized. An
                    // initialized policy skips the tenant lookup, and the link stays null.
                    _standardProtectionPolicyInitialized = await Microsoft365SecuritySettingsController.StandardProtectionPolicyInitialized(OrgItemId);

                    if (!_standardProtectionPolicyInitialized)
                    {
                         // A null tenant id leaves the portal link unset instead of producing a
                         // link with an empty tenant parameter.
                         var organizationTenantId = await OrganizationSharedController.GetOrganizationO365TenantIdCashed(OrgItemId);

                         if (organizationTenantId != null) _standardProtectionPortalUrl = $"https://security.microsoft.com/presetSecurityPolicies?tid={organizationTenantId}";
                    }
                    
                    // The Standard Protection state check runs whether or not the policy was
                    // initialized, as long as the feature is enabled in the model.
                    if (Model.StandardProtectionEnabled)
                    {
                         await BindStandardProtectionSettings();
                    }
               }
          }

          // Cleared without a finally block, so it is reset only when every awaited call above
          // completed without throwing.
          _isLoading = false;
          
          await base.OnInitializedAsync();
     }

     #endregion

     #region Form Submit

     // Called when the form is submitted.
     // This method orchestrates the full save flow:
     // 1) Save core Microsoft 365 security settings.
     // 2) Delegate Safe Links state check to BindSafeLinksSettings().
     // 3) Delegate Spam Filtering state check to BindSpamFilteringSettings().
     // 4) Delegate Standard Protection state check to BindStandardProtectionSettings().
     private async Task HandleSubmit()
     {
          // UpdateSecuritySettings runs before any state check, so a failed save throws straight
          // to the catch block and skips all three checks.
          try
          {
               // Show loader for the full save flow.
               _isLoading = true;

               // First, persist the main Microsoft 365 settings model.
               await Microsoft365SecuritySettingsController.UpdateSecuritySettings(OrgItemId, Model);

               // Safe Links and advanced rules require Exchange Online.
               if (_isExchangeOnlineExist && !Model.AppPermissionsReadOnly)
               {
                    // Only continue to configure Safe Links via UI when a Safe Links
                    // license is assigned to the organization.
                    if (IsSafeLinksLicenseExists)
                    {
                         // If Safe Links is enabled in the persisted model,
                         // refresh _safeLinksSettingsIsConfigured and show the details.
                         if (Model.SafeLinksEnabled)
                              await BindSafeLinksSettings();
                         // If Safe Links is disabled, keep current view in deactivated state
                         // to avoid triggering configurator read logic unnecessarily.
                         else
                              _safeLinksSettingsShowDetails = false;
                    }
               }

               // Spam Filtering can be configured independently from Safe Links.
               if (_isExchangeOnlineExist && !Model.AppPermissionsReadOnly)
               {
                    // If Spam Filtering is enabled in the persisted model,
                    // refresh _spamFilteringSettingsIsConfigured and show the details.
                    if (Model.SpamFilteringEnabled)
                         await BindSpamFilteringSettings();
                    // If Spam Filtering is disabled, keep current view in deactivated state
                    // to avoid triggering configurator read logic unnecessarily.
                    else
                         _spamFilteringSettingsShowDetails = false;
               }

               // Standard Protection
               if (_isExchangeOnlineExist && !Model.AppPermissionsReadOnly)
               {
                    // Standard Protection mirrors Safe Links: it needs the license flag read
                    // during initialization, and when the feature is off only the details panel is
                    // hidden.
                    if (IsStandardProtectionPolicyLicenseExists)
                    {
                         if (Model.StandardProtectionEnabled)
                              await BindStandardProtectionSettings();
                         // If Standard Protection is disabled, keep current view in deactivated state
                         // to avoid triggering configurator read logic unnecessarily.
                         else
                              _standardProtectionSettingsShowDetails = false;
                    }
               }

               // Show a single success toast for the orchestrated save operation.
               await JsHelper.ToastSuccess(JS, Loc["SuccessMessage.SettingsSaveSuccess"], null, 5000);

          }
          catch (Exception ex)
          {
               // Error toast for the save operation.
               await ErrorHelper.ToastError(JS, ex, Loc["ErrorMessage.SettingsSaveFailed"], 5000);
          }
          finally
          {
               // Always reset loading state to restore UI interactivity.
               _isLoading = false;
          }
     }

     #endregion

     #region Dropdowns Bind

     // Method to bind dropdown items.
     private async Task BindDropdownsItems()
     {
          // Initialize accepted domains dropdown items.
          var organizationDomainsItemsUi = await DomainSelectorController.GetOrganizationDomains(OrgItemId, true);

          // A null or empty domain list leaves the domain picker unassigned instead of replacing
          // it with an empty array.
          if (organizationDomainsItemsUi != null && organizationDomainsItemsUi.Any())
               _organizationMosDomains = organizationDomainsItemsUi.Select(item => new Select2Item
               {
                    Text = item.DomainName,
                    Value = item.DomainName
               }).ToArray();
          
          // Initialize protection apply to exchange account recipients dropdown items.
          var packageExchangeAccountsOptions = new ExchangeAccountOptions
          {
               Mailboxes = true,
               Users = true,
               O365AccountsOnly = true,
          };
          
          // The options request mailboxes and users limited to Microsoft 365 accounts. Both
          // recipient pickers below are built from this single result.
          var packageExchangeAccounts = await ExchangeAccountController.GetAccounts(OrgItemId, packageExchangeAccountsOptions);

          if (packageExchangeAccounts != null && packageExchangeAccounts.Any())
          {
               _organizationO365StandardProtectionTargetedUsersToProtectItems = packageExchangeAccounts
                    .Where(item => !string.IsNullOrWhiteSpace(item.UserPrincipalName) && !string.IsNullOrWhiteSpace(item.DisplayName)).Select(item => new Select2Item
                    {
                         Text = item.DisplayName + " (" + item.UserPrincipalName + ")",
                         Value = item.DisplayName.Trim() + ";" + item.UserPrincipalName.Trim()
                    }).ToArray();
               
               _organizationO365StandardProtectionExcludedSendersItems = packageExchangeAccounts
                    .Where(item => !string.IsNullOrWhiteSpace(item.UserPrincipalName)).Select(item => new Select2Item
                    {
                         Text = item.DisplayName + " (" + item.UserPrincipalName + ")",
                         Value = item.UserPrincipalName.Trim()
                    }).ToArray();
          }
     }

     #endregion

     #region Safe Links

     // Method to run SafeLinks settings flow:
     // 1) Check settings state.
     // 2) Show settings details.
     private async Task BindSafeLinksSettings()
     {
          // Errors are caught and shown as a toast here, so a failing check does not reach the
          // caller's catch. HandleSubmit and the repair methods therefore continue to their
          // success toasts.
          try
          {
               // The current Model is passed along with the organization, so the check sees the
               // form's values as they stand.
               _safeLinksSettingsIsConfigured = await Microsoft365SecuritySettingsController.SafeLinksSettingsIsConfigured(OrgItemId, Model);

               // Show safe links settings details.
               _safeLinksSettingsShowDetails = true;
          }
          catch (Exception ex)
          {
               // On failure ShowDetails is not set, so the panel keeps whatever visibility it had
               // before.
               await ErrorHelper.ToastError(JS, ex, Loc["ErrorMessage.SafeLinksSettingsLoading"], 5000);
          }
     }

     /// <summary>
     /// Reconfigures Safe Links for the organization and then re-checks it. The re-check must
     /// follow the configure call so the panel's configured state reflects the repair.
     /// </summary>
     private async Task SafeLinksSettingsRepair()
     {
          try
          {
               _isLoading = true;

               // If configuring throws, the re-check and the success toast are skipped and only
               // the repair error toast appears.
               await Microsoft365SecuritySettingsController.SafeLinksSettingsConfigure(OrgItemId, Model);

               // Refreshes _safeLinksSettingsIsConfigured and shows the details after the repair.
               await BindSafeLinksSettings();

               await JsHelper.ToastSuccess(JS, Loc["SuccessMessage.SafeLinksSettingsRepair"], null, 5000);
          }
          catch (Exception ex)
          {
               await ErrorHelper.ToastError(JS, ex, Loc["ErrorMessage.SafeLinksSettingsRepair"], 5000);
          }
          finally
          {
               _isLoading = false;
          }
     }

     #endregion

     #region Spam Filtering

     // Method to run Spam Filtering settings flow:
     // 1) Check settings state.
     // 2) Show settings details.
     private async Task BindSpamFilteringSettings()
     {
          try
          {
               _spamFilteringSettingsIsConfigured = await Microsoft365SecuritySettingsController.SpamFilteringSettingsIsConfigured(OrgItemId, Model);

               // Show Spam Filtering settings details.
               _spamFilteringSettingsShowDetails = true;
          }
          catch (Exception ex)
          {
               await ErrorHelper.ToastError(JS, ex, Loc["ErrorMessage.SpamFilteringSettingsLoading"], 5000);
          }
     }

     /// <summary>
     /// Same configure-then-recheck sequence as the Safe Links repair, applied to Spam Filtering,
     /// with its own toast keys.
     /// </summary>
     private async Task SpamFilteringSettingsRepair()
     {
          try
          {
               _isLoading = true;

               // A throw here skips the re-check, and the finally block still clears the loader.
               await Microsoft365SecuritySettingsController.SpamFilteringSettingsConfigure(OrgItemId, Model);

               await BindSpamFilteringSettings();

               await JsHelper.ToastSuccess(JS, Loc["SuccessMessage.SpamFilteringSettingsRepair"], null, 5000);
          }
          catch (Exception ex)
          {
               await ErrorHelper.ToastError(JS, ex, Loc["ErrorMessage.SpamFilteringSettingsRepair"], 5000);
          }
          finally
          {
               _isLoading = false;
          }
     }


     /// <summary>
     /// Builds a new dictionary on every access. SortedDictionary orders entries by the enum's
     /// underlying value, so the option order follows the enum's declaration values, not the order
     /// written here. Labels come from the localizer keyed by each member's name.
     /// </summary>
     private SortedDictionary<Microsoft365SecurityAntiMalwarePolicyFileTypeActionUi, string> FileTypeActionDictionary => new()
     {
          [Microsoft365SecurityAntiMalwarePolicyFileTypeActionUi.Block] = LocAntiMalwarePolicyFileTypeAction[Microsoft365SecurityAntiMalwarePolicyFileTypeActionUi.Block.ToString()],
          [Microsoft365SecurityAntiMalwarePolicyFileTypeActionUi.Allow] = LocAntiMalwarePolicyFileTypeAction[Microsoft365SecurityAntiMalwarePolicyFileTypeActionUi.Allow.ToString()]
     };

     /// <summary>
     /// Static and unlocalized: each label is the raw enum member name, and a new array is
     /// allocated on each read.
     /// </summary>
     private static DropdownItem<Microsoft365SecurityQuarantineTagUi>[] QuarantineTagDropdownItems =>
     [
          new(Microsoft365SecurityQuarantineTagUi.DefaultFullAccess, Microsoft365SecurityQuarantineTagUi.DefaultFullAccess.ToString()),
          new(Microsoft365SecurityQuarantineTagUi.AdminOnlyAccessPolicy, Microsoft365SecurityQuarantineTagUi.AdminOnlyAccessPolicy.ToString()),
          new(Microsoft365SecurityQuarantineTagUi.NotificationEnabled, Microsoft365SecurityQuarantineTagUi.NotificationEnabled.ToString()),
     ];

     /// <summary>
     /// Localizer keys are literal strings that match the enum member names, so renaming a member
     /// also requires updating its key here.
     /// </summary>
     private DropdownItem<Microsoft365SecurityAntiPhishThresholdLevelUi>[] PhishThresholdLevelDropdownItems =>
     [
          new(Microsoft365SecurityAntiPhishThresholdLevelUi.Standard, LocPhishThresholdLevel["Standard"]),
          new(Microsoft365SecurityAntiPhishThresholdLevelUi.Aggressive, LocPhishThresholdLevel["Aggressive"]),
          new(Microsoft365SecurityAntiPhishThresholdLevelUi.MoreAggressive, LocPhishThresholdLevel["MoreAggressive"]),
          new(Microsoft365SecurityAntiPhishThresholdLevelUi.MostAggressive, LocPhishThresholdLevel["MostAggressive"])
     ];

     /// <summary>
     /// Offers two options, each labeled through its own localizer with the member name as key.
     /// </summary>
     private DropdownItem<Microsoft365SecurityAntiPhishAuthenticationFailActionUi>[] AuthenticationFailActionDropdownItems =>
     [
          new(Microsoft365SecurityAntiPhishAuthenticationFailActionUi.MoveToJmf, LocAuthenticationFailAction["MoveToJmf"]),
          new(Microsoft365SecurityAntiPhishAuthenticationFailActionUi.Quarantine, LocAuthenticationFailAction["Quarantine"])
     ];

     /// <summary>
     /// Same pattern as the authentication-fail options, but read from the DMARC quarantine
     /// localizer.
     /// </summary>
     private DropdownItem<Microsoft365SecurityAntiPhishDmarcQuarantineActionUi>[] DmarcQuarantineActionDropdownItems =>
     [
          new(Microsoft365SecurityAntiPhishDmarcQuarantineActionUi.MoveToJmf, LocDmarcQuarantineAction["MoveToJmf"]),
          new(Microsoft365SecurityAntiPhishDmarcQuarantineActionUi.Quarantine, LocDmarcQuarantineAction["Quarantine"]),
     ];

     #endregion
}
