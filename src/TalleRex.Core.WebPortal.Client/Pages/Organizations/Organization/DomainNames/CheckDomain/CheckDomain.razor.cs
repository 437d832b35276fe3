/*
 * Blazor page, reached with package, organization item and domain ids in the query string, that
 * loads a domain and lists objects tied to it. From each row it can delete an email address, open
 * an edit page, or go back to the domain list. On initialization GetDomain runs first and
 * CheckPermissions second; their results are kept in _domain and _isExchange2007MailboxesEnabled.
 * The quota flag later decides where NavigateBack leads. DeleteObject stores a row key in
 * _deletingObjectKey while it works and reloads the table held in _tableRef once the delete
 * succeeds.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Domain;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Shared.Quota;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.DomainNames.CheckDomain;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/organizations/organization/domains/check-domain")]
public partial class CheckDomain
{
    /// <summary>
    /// Services filled in by the framework's dependency injection; each one is used by the load,
    /// delete or navigation methods below.
    /// </summary>
    [Inject]
    private NavigationManager Nav { get; set; }

    [Inject]
    private IJSRuntime JS { get; set; }

    [Inject]
    private IconsService IconsService { get; set; }

    [Inject]
    private IPublicFoldersController PublicFoldersController { get; set; }

    [Inject]
    private IPackageQuotasController PackageQuotasController { get; set; }

    [Inject]
    private IOrganizationDomainController OrganizationDomainController { get; set; }

    [Inject]
    private IExchangeServerMailboxController ExchangeServerMailboxController { get; set; }

    [Inject]
    private IDomainController DomainController { get; set; }

    /// <summary>
    /// Read from the query string and passed into every URL the page builds; a missing query value
    /// leaves it at 0.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }

    /// <summary>
    /// Used only by GetDomain to load the domain shown on the page.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "id")]
    public int DomainId { get; set; }

    /// <summary>
    /// Table whose Reload is awaited after each successful delete, so it must be set before
    /// DeleteObject can reach that step.
    /// </summary>
    private ISimpleTable _tableRef;

    /// <summary>
    /// Stays null if GetDomain fails, because the exception is caught and only shown as a toast.
    /// </summary>
    private DomainUi _domain;

    /// <summary>
    /// False until CheckPermissions succeeds; NavigateBack reads it to pick the domains page to
    /// return to.
    /// </summary>
    private bool _isExchange2007MailboxesEnabled;

    /// <summary>
    /// Holds the GetObjectKey string of the object whose delete is in progress, and is null at all
    /// other times.
    /// </summary>
    private string _deletingObjectKey;

    protected override async Task OnInitializedAsync()
    {
        // Each call catches its own exceptions, so a failed domain load still lets the quota check
        // run.
        await GetDomain();
        await CheckPermissions();
        await base.OnInitializedAsync();
    }

    private async Task GetDomain()
    {
        try
        {
            _domain = await DomainController.GetDomain(DomainId);
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(JS, e);
        }
    }

    private async Task CheckPermissions()
    {
        // On failure the flag stays false and an error toast is shown.
        try
        {
            _isExchange2007MailboxesEnabled = await PackageQuotasController.PackageHasQuota(PackageId, QuotaUi.Organizations_Exchange2007MailboxEnabled);
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(JS, e);
        }
    }

    /// <summary>
    /// Deletes one email address from the account that owns it, after the user confirms; cancelling
    /// returns before any state changes.
    /// </summary>
    private async Task DeleteObject(string displayName, int objectType, int ownerId)
    {
        if (!await JsHelper.Confirm(JS, LocalizationHelper.LocalizeFormat<CheckDomain>(this, "DeleteDependencyConfirm", displayName)))
        {
            return;
        }

        try
        {
            // Set before the first awaited call so the in-progress key is present for the whole
            // delete.
            _deletingObjectKey = GetObjectKey(displayName, objectType, ownerId);

            // The controllers take a list of names, so the single display name is wrapped in a
            // one-element array and sent as the address to remove.
            var selectedNames = new[]
            {
                displayName
            };

            // The six handled types are exactly the ones IsDeleteEnabled accepts for email address
            // rows. Mailbox-like accounts share one controller call, while distribution lists and
            // public folders use their own.
            switch ((ExchangeAccountType)objectType)
            {
                case ExchangeAccountType.Mailbox:
                case ExchangeAccountType.EnterpriseResource:
                case ExchangeAccountType.Room:
                case ExchangeAccountType.Equipment:
                    await ExchangeServerMailboxController.DeleteEmailAddresses(OrgItemId, ownerId, selectedNames);
                    break;

                case ExchangeAccountType.DistributionList:
                    await ExchangeServerMailboxController.DeleteDistributionListEmailAddresses(OrgItemId, ownerId, selectedNames);
                    break;

                case ExchangeAccountType.PublicFolder:
                    await PublicFoldersController.DeleteEmailAddresses(OrgItemId, ownerId, selectedNames);
                    break;

                default: break;
            }

            // Skipped, together with the success toast, when a delete call throws; the catch block
            // shows the error instead.
            await _tableRef.Reload();
            await JsHelper.ToastSuccess(JS, LocalizationHelper.Localize<CheckDomain>(this, "DeleteDependencySuccess"));
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(JS, e);
        }
        finally
        {
            // Runs on success, failure and exception alike, so the in-progress key never outlives
            // the call.
            _deletingObjectKey = null;
        }
    }

    private static string GetObjectKey(string displayName, int objectType, int ownerId)
    {
        return $"{displayName}|{objectType}|{ownerId}";
    }

    /// <summary>
    /// Only rows of the User kind get an icon class: distribution lists and enterprise resources
    /// share the group icon, rooms and equipment have their own, and every other type falls back to
    /// the single-user icon. Rows of any other kind get an empty string.
    /// </summary>
    private static string GetObjectImage(OrganizationObjectNamesUi? objectName, int objectType)
    {
        if (objectName == OrganizationObjectNamesUi.User)
        {
            return (ExchangeAccountType)objectType switch
            {
                ExchangeAccountType.DistributionList => "far fa-users",
                ExchangeAccountType.Room => "far fa-door-closed",
                ExchangeAccountType.Equipment => "far fa-desktop",
                ExchangeAccountType.EnterpriseResource => "far fa-users",
                _ => "far fa-user",
            };
        }

        return string.Empty;
    }

    /// <summary>
    /// User rows are labelled by looking up the account type's enum name as a localization key.
    /// Other kinds show the raw enum name, and a null kind gives an empty string from
    /// Nullable.ToString.
    /// </summary>
    private string GetLocalizedObjectType(OrganizationObjectNamesUi? objectName, int objectType)
    {
        if (objectName == OrganizationObjectNamesUi.User)
        {
            var accountType = (ExchangeAccountType)objectType;
            return LocalizationHelper.Localize<CheckDomain>(this, accountType.ToString());
        }

        return objectName.ToString();
    }

    /// <summary>
    /// True only for email address rows whose owner is one of the six account types DeleteObject
    /// knows how to handle; all other rows have delete turned off.
    /// </summary>
    private static bool IsDeleteEnabled(OrganizationObjectNamesUi? objectName, int objectType)
    {
        if (objectName == OrganizationObjectNamesUi.EmailAddress)
        {
            return (ExchangeAccountType)objectType switch
            {
                ExchangeAccountType.Mailbox => true,
                ExchangeAccountType.DistributionList => true,
                ExchangeAccountType.PublicFolder => true,
                ExchangeAccountType.EnterpriseResource => true,
                ExchangeAccountType.Room => true,
                ExchangeAccountType.Equipment => true,
                _ => false,
            };
        }

        return false;
    }

    /// <summary>
    /// Microsoft 365 groups are checked first because they open a different page. A User row points
    /// at its own id (objectId), while an EmailAddress row opens the owner's page (ownerId). Other
    /// object kinds do nothing.
    /// </summary>
    private async Task NavigateToEditPage(OrganizationObjectNamesUi? objectName, int objectType, int objectId, int ownerId )
    {
        var accountType = (ExchangeAccountType)objectType;
        if (accountType == ExchangeAccountType.M365Group)
        {
            if (objectName == OrganizationObjectNamesUi.User)
            {
                await NavigateToMicrosoft365Group(objectId);
            }
            else if (objectName == OrganizationObjectNamesUi.EmailAddress)
            {
                await NavigateToMicrosoft365Group(ownerId);
            }

            return;
        }

        if (objectName == OrganizationObjectNamesUi.User)
        {
            await NavigateToExchangeAccount(accountType, objectId);
        }
        else if (objectName == OrganizationObjectNamesUi.EmailAddress)
        {
            await NavigateToExchangeEmailAddress(accountType, ownerId);
        }
    }

    /// <summary>
    /// The group edit page is keyed by the account's AzureObjectId rather than its numeric id, so
    /// the account is fetched first.
    /// </summary>
    private async Task NavigateToMicrosoft365Group(int accountId)
    {
        try
        {
            var account = await ExchangeServerMailboxController.GetExchangeAccount(OrgItemId, accountId);
            // Covers both a null account and one with no AzureObjectId; either shows an error
            // toast and stays on the page.
            if (string.IsNullOrEmpty(account?.AzureObjectId))
            {
                await JsHelper.ToastError(JS, LocalizationHelper.Localize<CheckDomain>(this, "Error_Microsoft365GroupNotLinked"));
                return;
            }

            Nav.NavigateTo(UrlInfo.BuildUrl(Control.SpaceExchangeServer_Microsoft365_Group_Edit,
                                            orgItemId: OrgItemId,
                                            packageId: PackageId,
                                            queryParams: new()
                                            {
                                                { QueryParam.Id, account.AzureObjectId },
                                            }),
                           replace: false,
                           forceLoad: false);
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(JS, e);
        }
    }

    /// <summary>
    /// Maps the account type to its settings page, and several types share one page; for example,
    /// Room, Equipment and SharedMailbox all open mailbox settings.
    /// </summary>
    private async Task NavigateToExchangeAccount(ExchangeAccountType accountType, int objectId)
    {
        var control = accountType switch
        {
            ExchangeAccountType.User => Control.SpaceExchangeServer_EditUser,
            ExchangeAccountType.DeletedUser => Control.SpaceExchangeServer_EditUser,
            ExchangeAccountType.Mailbox => Control.SpaceExchangeServer_MailboxSettings,
            ExchangeAccountType.DistributionList => Control.SpaceExchangeServer_DlistSettings,
            ExchangeAccountType.PublicFolder => Control.SpaceExchangeServer_PublicFolderSettings,
            ExchangeAccountType.Contact => Control.SpaceExchangeServer_MailboxSettings,
            ExchangeAccountType.SecurityGroup => Control.SpaceExchangeServer_SecurGroupSettings,
            ExchangeAccountType.DiscoveryMailbox => Control.SpaceExchangeServer_SecurGroupSettings,
            ExchangeAccountType.EnterpriseResource => Control.SpaceExchangeServer_MailboxSettings,
            ExchangeAccountType.Room => Control.SpaceExchangeServer_MailboxSettings,
            ExchangeAccountType.Equipment => Control.SpaceExchangeServer_MailboxSettings,
            ExchangeAccountType.RoomList => Control.SpaceExchangeServer_DlistSettings,
            ExchangeAccountType.SharedMailbox => Control.SpaceExchangeServer_MailboxSettings,
            ExchangeAccountType.JournalingMailbox => Control.SpaceExchangeServer_MailboxSettings,
            ExchangeAccountType.AllEnterpriseResources => Control.SpaceExchangeServer_SecurGroupSettings,
            _ => null,
        };

        // Types not in the map, such as M365Group, show an unsupported-type toast instead of
        // navigating.
        if (control == null)
        {
            await JsHelper.ToastError(JS, LocalizationHelper.Localize<CheckDomain>(this, "Error_UnsupportedAccountType", accountType.ToString()));
            return;
        }

        // The id is formatted with the invariant culture so the query value is plain digits under
        // any user locale.
        Nav.NavigateTo(UrlInfo.BuildUrl(control,
                                        orgItemId: OrgItemId,
                                        packageId: PackageId,
                                        queryParams: new()
                                        {
                                            { QueryParam.SpaceExchangeServer_All_AccountId, objectId.ToString(System.Globalization.CultureInfo.InvariantCulture) },
                                        }),
                       replace: false,
                       forceLoad: false);
    }

    /// <summary>
    /// Like NavigateToExchangeAccount but opens the owner's address list page. Types without one,
    /// such as User or SecurityGroup, fall through to the unsupported-type toast.
    /// </summary>
    private async Task NavigateToExchangeEmailAddress(ExchangeAccountType accountType, int ownerId)
    {
        var control = accountType switch
        {
            ExchangeAccountType.Contact => Control.SpaceExchangeServer_MailboxAddresses,
            ExchangeAccountType.DistributionList => Control.SpaceExchangeServer_DlistAddresses,
            ExchangeAccountType.PublicFolder => Control.SpaceExchangeServer_PublicFolderAddresses,
            ExchangeAccountType.Mailbox => Control.SpaceExchangeServer_MailboxAddresses,
            ExchangeAccountType.EnterpriseResource => Control.SpaceExchangeServer_MailboxAddresses,
            ExchangeAccountType.Room => Control.SpaceExchangeServer_MailboxAddresses,
            ExchangeAccountType.Equipment => Control.SpaceExchangeServer_MailboxAddresses,
            ExchangeAccountType.RoomList => Control.SpaceExchangeServer_DlistAddresses,
            ExchangeAccountType.SharedMailbox => Control.SpaceExchangeServer_MailboxAddresses,
            ExchangeAccountType.JournalingMailbox => Control.SpaceExchangeServer_MailboxAddresses,
            _ => null,
        };

        if (control == null)
        {
            await JsHelper.ToastError(JS, LocalizationHelper.Localize<CheckDomain>(this, "Error_UnsupportedAccountType", accountType.ToString()));
            return;
        }

        Nav.NavigateTo(UrlInfo.BuildUrl(control,
                                        orgItemId: OrgItemId,
                                        packageId: PackageId,
                                        queryParams: new()
                                        {
                                            { QueryParam.SpaceExchangeServer_All_AccountId, ownerId.ToString(System.Globalization.CultureInfo.InvariantCulture) },
                                        }),
                       replace: false,
                       forceLoad: false);
    }

    /// <summary>
    /// Returns to the Exchange domains page when the package has the Exchange 2007 mailbox quota,
    /// and to the organization domains page otherwise, including when the quota check failed.
    /// </summary>
    private void NavigateBack()
    {
        var control = _isExchange2007MailboxesEnabled ? Control.SpaceExchangeServer_Domains : Control.SpaceExchangeServer_OrgDomains;

        Nav.NavigateTo(UrlInfo.BuildUrl(control,
                                        packageId: PackageId,
                                        orgItemId: OrgItemId),
                       replace: false,
                       forceLoad: false);
    }
}
