/*
 * Renders the deleted-users page for one organization, chosen by the orgItemId and packageId query
 * parameters. The page shows a paged table of deleted accounts with actions on each row, a quota
 * footer and a single restore dialog. On initialization it loads the organization statistics and
 * then the package context, and the table pulls each page through
 * DeletedUsersController.GetDeletedUsers. The row actions share page state: _deletingAccountId and
 * _copyingOneDriveAccountId allow one delete and one OneDrive link copy at a time and decide which
 * row shows a spinner. _restoringAccountIds is filled by the dialog's OnRestored callback and
 * disables restore for those accounts. After a successful delete both the table and the statistics
 * are reloaded, so the rows and the footer stay in step.
 */
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Client.Shared.Quotas;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Tooltip;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.DeletedUsers;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.DeletedUsers;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.DeletedUsers
{

    [Authorize]
    [Layout(typeof(Client.Shared.MainLayout))]
    [Route("/organizations/organization/deleted-users")]
    public class DeletedUsers : ComponentBase
    {
        /// <summary>
        /// Placeholder text for the Deleted By and OneDrive owner cells when the row's value is
        /// null, empty or whitespace.
        /// </summary>
        private const string EmptyValue = "—";

        [Inject]
        public IPackageController PackageController { get; set; } = default!;

        [Inject]
        public IStringLocalizer<DeletedUsers> Localize { get; set; } = default!;

        [Inject]
        public IDeletedUsersController DeletedUsersController { get; set; } = default!;

        [Inject]
        public IOrganizationSharedController OrganizationSharedController { get; set; } = default!;

        [Inject]
        public IconsService Icons { get; set; } = default!;

        [Inject]
        public IJSRuntime Js { get; set; } = default!;

        /// <summary>
        /// Organization item whose deleted users, statistics and OneDrive links are requested, and
        /// which goes into every URL built here; it stays 0 when the query parameter is absent.
        /// </summary>
        [Parameter]
        [SupplyParameterFromQuery(Name = "orgItemId")]
        public int OrgItemId { get; set; }

        /// <summary>
        /// Package used for the package-context lookup, the quota viewer, the restore dialog and
        /// every URL built here.
        /// </summary>
        [Parameter]
        [SupplyParameterFromQuery(Name = "packageId")]
        public int PackageId { get; set; }

        /// <summary>
        /// Assigned by the reference capture in RenderPageContent once the table has rendered, and
        /// null until then, so Table and the paged-data callback depend on that capture having run.
        /// </summary>
        private SimpleTable<OrganizationDeletedUserRow> _table = null!;

        private SimpleTable<OrganizationDeletedUserRow> Table => _table;

        /// <summary>
        /// Stays null until LoadOrganizationStatistics succeeds, and while it is null the quota
        /// footer is not rendered.
        /// </summary>
        private OrganizationStatisticsUi _orgStatistics = null!;

        /// <summary>
        /// True when the package context lists the service-level resource group; only then do VIP
        /// users get the crown icon. It stays false if initialization throws.
        /// </summary>
        private bool _isServiceLevelGroup;

        /// <summary>
        /// Captured from the RestoreUserDialog rendered in BuildRenderTree, and OpenRestoreDialog
        /// does nothing while it is still null.
        /// </summary>
        private RestoreUserDialog _restoreDialog = null!;

        /// <summary>
        /// Account currently being deleted, or 0 when no delete is running; DeleteUser will not
        /// start another delete while it is non-zero, and only the matching row's delete button
        /// shows its loading state.
        /// </summary>
        private int _deletingAccountId;
        /// <summary>
        /// Same guard and spinner key as _deletingAccountId, applied to the OneDrive link copy.
        /// </summary>
        private int _copyingOneDriveAccountId;
        /// <summary>
        /// Accounts the restore dialog has reported as restored. Entries are only ever added, so
        /// those rows keep restore disabled and the in-progress title for the life of this
        /// component.
        /// </summary>
        private readonly HashSet<int> _restoringAccountIds = [];


        /// <summary>
        /// Statistics load before the package context. If the first call throws, the second is
        /// skipped, _isServiceLevelGroup stays false and the error appears as a toast instead of
        /// breaking the page.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            try
            {
                await LoadOrganizationStatistics();

                var packageContextItem = await PackageController.GetPackageContext(PackageId);
            _isServiceLevelGroup = packageContextItem.Groups.Contains(ResourceGroupsUi.ServiceLevels);
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(Js, ex);
            }

            await base.OnInitializedAsync();
        }

        /// <summary>
        /// Replaces the statistics behind the quota footer; it runs at start-up and again after
        /// each successful delete so the counts follow the table.
        /// </summary>
        private async Task LoadOrganizationStatistics()
        {
            _orgStatistics = await OrganizationSharedController.GetOrganizationStatisticsByOrganization(OrgItemId);
        }


        /// <summary>
        /// The guard is checked before the confirmation, so clicks while another delete runs are
        /// ignored without a prompt. StateHasChanged runs before the server call so the row's
        /// spinner shows during the await. The finally block clears the guard after both success
        /// and failure, and the EventCallback re-renders once the task completes.
        /// </summary>
        private async Task DeleteUser(OrganizationDeletedUserRow user)
        {
            if (_deletingAccountId != 0)
            {
                return;
            }

            if (!await JsHelper.ConfirmYesNo(
                Js,
                string.Format((string)Localize["ConfirmDelete"], user.DisplayName),
                "brilalin-trash"))
            {
                return;
            }

            try
            {
                _deletingAccountId = user.AccountId;
                StateHasChanged();

                await DeletedUsersController.DeleteUser(OrgItemId, user.AccountId);

                await JsHelper.ToastSuccess(
                    Js,
                    string.Format((string)Localize["Success_Deleted"], user.DisplayName));

                // The table reloads before the statistics, and both run only after the delete
                // succeeded, so a failed delete leaves the rows and the quota as they were.
                await Table.Reload(false);
                await LoadOrganizationStatistics();
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(Js, ex);
            }
            finally
            {
                _deletingAccountId = 0;
            }
        }

        /// <summary>
        /// Link to the deleted-user view page, carrying the package, the organization item and the
        /// account id as a query parameter.
        /// </summary>
        private string BuildViewUrl(int accountId)
        {
            return UrlInfo.BuildUrl(Control.SpaceExchangeServer_ViewDeletedUser,
                null,
                PackageId,
                OrgItemId,
                new QueryParams
                {
                    { QueryParam.SpaceExchangeServer_All_AccountId, accountId.ToString() }
                });
        }

        /// <summary>
        /// The VIP crown takes priority, but it needs both a VIP user record and the service-level
        /// group; a null User counts as not VIP. Otherwise the icon follows OriginAT, and any type
        /// not listed gets the mailbox icon.
        /// </summary>
        private string GetAccountIcon(OrganizationDeletedUserRow user)
        {
            if (user.User?.IsVIP == true && _isServiceLevelGroup)
            {
                return "fal fa-user-crown";
            }
                

            return user.OriginAT switch
            {
                ExchangeAccountType.Contact => "fal fa-address-card",
                ExchangeAccountType.DistributionList => "brilalin-mail-groups",
                ExchangeAccountType.Room => "fal fa-door-closed",
                ExchangeAccountType.Equipment => "fal fa-presentation",
                ExchangeAccountType.SharedMailbox => "brilalin-employees",
                ExchangeAccountType.User => "brilalin-user",
                _ => "brilalin-mailbox"
            };
        }

        /// <summary>
        /// Tooltip text for the icon in the name cell. It maps OriginAT the same way as
        /// GetAccountIcon, without the VIP case, and falls back to the mailbox label.
        /// </summary>
        private string GetAccountTypeTitle(OrganizationDeletedUserRow user)
        {
            return user.OriginAT switch
            {
                ExchangeAccountType.Contact => Localize["AccountType_Contact"],
                ExchangeAccountType.DistributionList => Localize["AccountType_DistributionList"],
                ExchangeAccountType.Room => Localize["AccountType_Room"],
                ExchangeAccountType.Equipment => Localize["AccountType_Equipment"],
                ExchangeAccountType.SharedMailbox => Localize["AccountType_SharedMailbox"],
                ExchangeAccountType.User => Localize["AccountType_User"],
                _ => Localize["AccountType_Mailbox"]
            };
        }

        /// <summary>
        /// True only when the row exists, has a OneDrive and a retention period, and that period
        /// has not run out. Example: deleted 10 days ago with 30 retention days gives a cutoff 20
        /// days ahead, so the result is true; with 7 retention days the cutoff has passed and the
        /// OneDrive button is hidden. The comparison uses DateTime.Now and ignores DateTime.Kind.
        /// </summary>
        private static bool IsOneDriveRetained(OrganizationDeletedUserRow user)
        {
            if (user == null)
            {
                return false;
            }

            if (!user.IsOneDriveExists)
            {
                return false;
            }

            if (!user.OneDriveRetentionDays.HasValue)
            {
                return false;
            }

            return user.DeletedOn.AddDays(user.OneDriveRetentionDays.Value) > DateTime.Now;
        }

        /// <summary>
        /// Fetches the OneDrive link by the user's principal name rather than the account id,
        /// copies it to the clipboard and confirms with a toast. Like DeleteUser, it allows one
        /// copy at a time and clears its guard in finally.
        /// </summary>
        private async Task CopyOneDriveFolderLink(OrganizationDeletedUserRow user)
        {
            if (_copyingOneDriveAccountId != 0)
            {
                return;
            }

            try
            {
                _copyingOneDriveAccountId = user.AccountId;
                StateHasChanged();

                string link = await DeletedUsersController.GetLinkToOneDrive(OrgItemId, user.UserPrincipalName);

                await JsHelper.CopyToClipboard(Js, link);
                await JsHelper.ToastSuccess(Js, Localize["OneDriveLinkCopiedToClipboard"]);
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(Js, ex);
            }
            finally
            {
                _copyingOneDriveAccountId = 0;
            }
        }

        /// <summary>
        /// Link to the archives page for the row's account; it has the same URL shape as
        /// BuildViewUrl but uses a different control.
        /// </summary>
        private string GetArchivesFormUrl(OrganizationDeletedUserRow user)
        {
            return UrlInfo.BuildUrl(
                Control.SpaceExchangeServer_DeletedUserArchives,
                null,
                PackageId,
                OrgItemId,
                new QueryParams
                {
                    { QueryParam.SpaceExchangeServer_All_AccountId, $"{user.AccountId}" }
                });
        }

        /// <summary>
        /// Restore is offered until 30 days after DeletedOn, checked against local time. A row
        /// deleted 29 days ago gives true, and one deleted 31 days ago gives false.
        /// </summary>
        private static bool IsRestorable(OrganizationDeletedUserRow user)
        {
            return user.DeletedOn.AddDays(30) > DateTime.Now;
        }

        /// <summary>
        /// The order matters: a restore already requested wins over the age check, so a freshly
        /// restored row shows the in-progress title instead of RestoreUser.
        /// </summary>
        private string GetRestoreTitle(OrganizationDeletedUserRow user)
        {
            if (IsRestoreInProgress(user))
            {
                return Localize["Restore_InProgress"];
            }

            if (IsRestorable(user))
            {
                return Localize["RestoreUser"];
            }

            return Localize["Error_NotRestorable"];
        }

        private async Task OpenRestoreDialog(OrganizationDeletedUserRow user)
        {
            if (_restoreDialog is not null)
            {
                await _restoreDialog.OpenDialog(user.AccountId, user.DisplayName);
            }
        }

        private bool IsRestoreInProgress(OrganizationDeletedUserRow user)
        {
            return _restoringAccountIds.Contains(user.AccountId);
        }

        /// <summary>
        /// Marks the account before reloading, so the re-rendered row already has restore disabled
        /// and the in-progress title.
        /// </summary>
        private async Task OnUserRestored(int accountId)
        {
            _restoringAccountIds.Add(accountId);
            await Table.Reload();
        }

        /// <summary>
        /// Each call site keeps a fixed sequence number across renders, as Blazor's diffing
        /// expects. The dialog is rendered beside the page container, not inside it, so one
        /// instance serves every row.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "deleted-users-page");

            builder.OpenComponent<PageContainerExt>(3);
            // The page is registered under the deleted-users control, but its access is checked
            // against the users control at View level.
            builder.AddComponentParameter(4, "Control", Control.SpaceExchangeServer_DeletedUsers);
            builder.AddComponentParameter(5, "AccessControl", Control.SpaceExchangeServer_Users);
            builder.AddComponentParameter(6, "Access", (AuthAccessType?)AuthAccessType.View);
            builder.AddComponentParameter(7, "BodyClass", "deleted-users-body");
            builder.AddAttribute(8, "ChildContent", (RenderFragment)RenderPageContent);
            builder.CloseComponent();

            builder.OpenComponent<RestoreUserDialog>(199);
            builder.AddComponentParameter(200, "OrgItemId", OrgItemId);
            builder.AddComponentParameter(201, "PackageId", PackageId);
            builder.AddComponentParameter(202, "OnRestored", EventCallback.Factory.Create<int>(this, OnUserRestored));
            builder.AddComponentReferenceCapture(203, value => _restoreDialog = (RestoreUserDialog)value);
            builder.CloseComponent();

            builder.CloseElement();
        }

        /// <summary>
        /// The PagedData callback turns the table's filter into query options, using the table's
        /// searchable columns, and asks the controller for that page for OrgItemId. It reads _table
        /// only when the table invokes it, so it relies on the reference capture below.
        /// </summary>
        private void RenderPageContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SimpleTable<OrganizationDeletedUserRow>>(9);
            builder.AddComponentParameter(10, "ShowInPanel", false);
            builder.AddComponentParameter(11, "Selectable", false);
            builder.AddComponentParameter(12, "PagedData",
                new Func<SimpleTablePagedFilter, Task<SimpleTablePagedData<OrganizationDeletedUserRow>>>(filter =>
                    TableDataHelper.ForSimpleTable<OrganizationDeletedUserRow>(
                        DeletedUsersController.GetDeletedUsers(
                            TableDataHelper.ToDataQueryOptions(filter, _table.GetSearchableColumnsProperties()),
                            OrgItemId))));
            builder.AddAttribute(13, "EmptyTemplate", (RenderFragment)RenderEmptyState);
            builder.AddAttribute(30, "Columns", (RenderFragment)RenderColumns);
            builder.AddComponentReferenceCapture(185, value => _table = (SimpleTable<OrganizationDeletedUserRow>)value);
            builder.CloseComponent();

            // Example footer values, with an allocation of 10, 4 deleted users across all
            // organizations and 1 in this one: used 1, used by others 4 − 1 = 3, available 10 − 4
            // = 6. An allocation of -1 passes 0 as available instead of subtracting.
            if (_orgStatistics is not null)
            {
                builder.OpenElement(186, "div");
                builder.AddAttribute(187, "class", "deleted-users-quota-footer");
                builder.OpenComponent<QuotaViewer>(189);
                builder.AddComponentParameter(190, "QuotaValue", _orgStatistics.AllocatedDeletedUsers);
                builder.AddComponentParameter(191, "PackageId", PackageId);
                builder.AddComponentParameter(192, "Label", (string)Localize["TotalDeletedUsers"]);
                builder.AddComponentParameter(193, "ProgressPlacement", QuotaProgressPlacement.Bottom);
                builder.AddComponentParameter(194, "QuotaUsedValue", _orgStatistics.DeletedUsersCurrentOrganization);
                builder.AddComponentParameter(195, "QuotaUsedOthersValue", _orgStatistics.DeletedUsers - _orgStatistics.DeletedUsersCurrentOrganization);
                builder.AddComponentParameter(196, "QuotaAvailable", _orgStatistics.AllocatedDeletedUsers != -1
                    ? _orgStatistics.AllocatedDeletedUsers - _orgStatistics.DeletedUsers
                    : 0);
                builder.AddComponentParameter(197, "InTheOrganizationText", true);
                builder.CloseComponent();
                builder.CloseElement();
            }
        }

        /// <summary>
        /// Passed to the table as its EmptyTemplate: an image with a localized title and a hint
        /// beneath it.
        /// </summary>
        private void RenderEmptyState(RenderTreeBuilder builder)
        {
            builder.OpenElement(14, "div");
            builder.AddAttribute(15, "class", "deleted-users-empty-state");
            builder.AddMarkupContent(17, "<img src=\"img/ufo-empty-state.svg\" alt class=\"deleted-users-empty-state-img\">");
            builder.OpenElement(18, "div");
            builder.AddAttribute(19, "class", "deleted-users-empty-state-text");
            builder.OpenElement(21, "span");
            builder.AddAttribute(22, "class", "deleted-users-empty-state-title");
            builder.AddContent(24, (string)Localize["NoDeletedUsers"]);
            builder.CloseElement();
            builder.OpenElement(26, "span");
            builder.AddAttribute(27, "class", "deleted-users-empty-state-subtitle");
            builder.AddContent(29, (string)Localize["NoDeletedUsersHint"]);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        private void RenderColumns(RenderTreeBuilder builder)
        {
            // The data columns: each sortable and searchable, with its field, width and cell; the principal name is
            // hidden by default (the name cell shows it under the display name).
            void Column(int seq, Expression<Func<OrganizationDeletedUserRow, object>> field, int? width, bool visible,
                Func<OrganizationDeletedUserRow, RenderFragment> cell)
            {
                // Each column uses seven consecutive sequence numbers, seq through seq+6, so the
                // starting values passed below must be at least seven apart or the ranges would
                // overlap.
                builder.OpenComponent<SimpleColumn<OrganizationDeletedUserRow>>(seq);
                builder.AddComponentParameter(seq + 1, "For", field);
                builder.AddComponentParameter(seq + 2, "Width", width);
                builder.AddComponentParameter(seq + 3, "Visible", visible);
                builder.AddComponentParameter(seq + 4, "Sortable", true);
                builder.AddComponentParameter(seq + 5, "Searchable", true);
                // Wraps the cell builder for each row as the column's row template.
                builder.AddAttribute(seq + 6, "ChildContent", (RenderFragment<OrganizationDeletedUserRow>)(user => cell(user)));
                builder.CloseComponent();
            }

            Column(31, x => x.DisplayName, 150, true, RenderNameCell);
            Column(65, x => x.UserPrincipalName, null, false, RenderPrincipalNameCell);
            Column(76, x => x.PrimaryEmailAddress, null, true, RenderEmailCell);
            Column(86, x => x.DeletedByDisplayName, 120, true, RenderDeletedByCell);
            Column(98, x => x.DeletedOn, 120, true, RenderDeletedOnCell);
            Column(116, x => x.OneDriveNewOwner, null, true, RenderOneDriveOwnerCell);

            // The actions column sets no For, Sortable or Searchable; it gets a localized title, a
            // fixed pixel width and centred content instead.
            builder.OpenComponent<SimpleColumn<OrganizationDeletedUserRow>>(130);
            builder.AddComponentParameter(131, "Title", (string)Localize["Actions"]);
            builder.AddComponentParameter(132, "Width", (int?)196);
            builder.AddComponentParameter(133, "WidthUnit", SizeUnit.Px);
            builder.AddComponentParameter(134, "Align", (ColumnAlign?)ColumnAlign.Center);
            builder.AddAttribute(135, "ChildContent", (RenderFragment<OrganizationDeletedUserRow>)RenderActionsCell);
            builder.CloseComponent();
        }

        /// <summary>
        /// The account-type icon inside a tooltip, then the display name as a link to the view
        /// page, with the principal name underneath only when it is not blank.
        /// </summary>
        private RenderFragment RenderNameCell(OrganizationDeletedUserRow user) => builder =>
        {
            builder.OpenElement(37, "div");
            builder.AddAttribute(38, "class", "deleted-user-name");

            builder.OpenComponent<Tooltip>(40);
            builder.AddComponentParameter(41, "Title", GetAccountTypeTitle(user));
            builder.AddComponentParameter(42, "Placement", TooltipPlacement.Top);
            builder.AddAttribute(43, "ChildContent", (RenderFragment)(iconBuilder =>
            {
                iconBuilder.OpenElement(44, "span");
                iconBuilder.AddAttribute(45, "class", "deleted-user-type");
                iconBuilder.OpenElement(47, "i");
                iconBuilder.AddAttribute(48, "class", GetAccountIcon(user));
                iconBuilder.AddAttribute(49, "aria-hidden", "true");
                iconBuilder.CloseElement();
                iconBuilder.CloseElement();
            }));
            builder.CloseComponent();

            builder.OpenElement(52, "div");
            builder.AddAttribute(53, "class", "deleted-user-summary");
            builder.OpenElement(55, "a");
            builder.AddAttribute(56, "class", "deleted-user-link");
            builder.AddAttribute(57, "href", BuildViewUrl(user.AccountId));
            builder.AddContent(59, user.DisplayName);
            builder.CloseElement();
            if (!string.IsNullOrWhiteSpace(user.UserPrincipalName))
            {
                builder.OpenElement(60, "span");
                builder.AddAttribute(61, "class", "deleted-user-upn");
                builder.AddContent(63, user.UserPrincipalName);
                builder.CloseElement();
            }
            builder.CloseElement();

            builder.CloseElement();
        };

        private RenderFragment RenderPrincipalNameCell(OrganizationDeletedUserRow user) => builder =>
        {
            builder.OpenElement(71, "span");
            builder.AddAttribute(72, "class", "deleted-user-text");
            builder.AddContent(74, user.UserPrincipalName);
            builder.CloseElement();
        };

        private RenderFragment RenderEmailCell(OrganizationDeletedUserRow user) => builder =>
        {
            builder.OpenElement(81, "span");
            builder.AddAttribute(82, "class", "deleted-user-text");
            builder.AddContent(84, user.PrimaryEmailAddress);
            builder.CloseElement();
        };

        /// <summary>
        /// A blank name renders the placeholder in a deleted-user-empty span and returns early; a
        /// name that is present is written as bare text with no wrapping span.
        /// </summary>
        private RenderFragment RenderDeletedByCell(OrganizationDeletedUserRow user) => builder =>
        {
            if (string.IsNullOrWhiteSpace(user.DeletedByDisplayName))
            {
                builder.OpenElement(92, "span");
                builder.AddAttribute(93, "class", "deleted-user-empty");
                builder.AddContent(95, EmptyValue);
                builder.CloseElement();
                return;
            }

            builder.AddContent(96, user.DeletedByDisplayName);
        };

        /// <summary>
        /// Splits DeletedOn into a short-date line and a short-time line, using the current
        /// culture's "d" and "t" formats.
        /// </summary>
        private RenderFragment RenderDeletedOnCell(OrganizationDeletedUserRow user) => builder =>
        {
            builder.OpenElement(104, "div");
            builder.AddAttribute(105, "class", "deleted-user-datetime");
            builder.OpenElement(107, "span");
            builder.AddContent(109, user.DeletedOn.ToString("d"));
            builder.CloseElement();
            builder.OpenElement(111, "span");
            builder.AddAttribute(112, "class", "deleted-user-time");
            builder.AddContent(114, user.DeletedOn.ToString("t"));
            builder.CloseElement();
            builder.CloseElement();
        };

        /// <summary>
        /// Uses the same blank check as the Deleted By cell, but an owner that is present is
        /// wrapped in a deleted-user-text span.
        /// </summary>
        private RenderFragment RenderOneDriveOwnerCell(OrganizationDeletedUserRow user) => builder =>
        {
            if (string.IsNullOrWhiteSpace(user.OneDriveNewOwner))
            {
                builder.OpenElement(121, "span");
                builder.AddAttribute(122, "class", "deleted-user-empty");
                builder.AddContent(124, EmptyValue);
                builder.CloseElement();
                return;
            }

            builder.OpenElement(125, "span");
            builder.AddAttribute(126, "class", "deleted-user-text");
            builder.AddContent(128, user.OneDriveNewOwner);
            builder.CloseElement();
        };

        /// <summary>
        /// The buttons appear in this order: OneDrive link (only while IsOneDriveRetained holds),
        /// archives link, restore, delete. Each button passes the access level it needs: View for
        /// OneDrive and archives, Edit for restore, Delete for delete.
        /// </summary>
        private RenderFragment RenderActionsCell(OrganizationDeletedUserRow user) => builder =>
        {
            builder.OpenElement(136, "div");
            builder.AddAttribute(137, "class", "deleted-user-row-actions");

            if (IsOneDriveRetained(user))
            {
                builder.OpenComponent<Tooltip>(139);
                builder.AddComponentParameter(140, "Title", (string)Localize["OneDriveTitle"]);
                builder.AddComponentParameter(141, "Placement", TooltipPlacement.Top);
                builder.AddAttribute(142, "ChildContent", (RenderFragment)(buttonBuilder =>
                {
                    buttonBuilder.OpenComponent<LinkButton>(143);
                    buttonBuilder.AddComponentParameter(144, "Class", "deleted-user-row-action");
                    buttonBuilder.AddComponentParameter(145, "IconClass", "brilalin-cloud");
                    // Only the row whose link is being copied shows the spinner.
                    buttonBuilder.AddComponentParameter(146, "IsLoading", _copyingOneDriveAccountId == user.AccountId);
                    buttonBuilder.AddComponentParameter(147, "OnClick", EventCallback.Factory.Create(this, () => CopyOneDriveFolderLink(user)));
                    buttonBuilder.AddComponentParameter(148, "Access", (AuthAccessType?)AuthAccessType.View);
                    buttonBuilder.CloseComponent();
                }));
                builder.CloseComponent();
            }

            builder.OpenComponent<Tooltip>(149);
            builder.AddComponentParameter(150, "Title", (string)Localize["Archives"]);
            builder.AddComponentParameter(151, "Placement", TooltipPlacement.Top);
            builder.AddAttribute(152, "ChildContent", (RenderFragment)(buttonBuilder =>
            {
                buttonBuilder.OpenComponent<LinkButton>(153);
                buttonBuilder.AddComponentParameter(154, "Class", "deleted-user-row-action");
                buttonBuilder.AddComponentParameter(155, "IconClass", "fal fa-archive");
                buttonBuilder.AddComponentParameter(156, "Url", GetArchivesFormUrl(user));
                buttonBuilder.AddComponentParameter(157, "Access", (AuthAccessType?)AuthAccessType.View);
                buttonBuilder.CloseComponent();
            }));
            builder.CloseComponent();

            // The restore button sits inside an Authorize block for the view-deleted-user control
            // at View access, with its warning suppressed; inside that block the button itself
            // asks for Edit.
            builder.OpenComponent<Authorize>(159);
            builder.AddComponentParameter(160, "Control", Control.SpaceExchangeServer_ViewDeletedUser);
            builder.AddComponentParameter(161, "Access", (AuthAccessType?)AuthAccessType.View);
            builder.AddComponentParameter(162, "SuppressWarning", true);
            builder.AddAttribute(163, "ChildContent", (RenderFragment<RoleAccessTypeUi>)(restorePerm => tooltipBuilder =>
            {
                tooltipBuilder.OpenComponent<Tooltip>(164);
                tooltipBuilder.AddComponentParameter(165, "Title", GetRestoreTitle(user));
                tooltipBuilder.AddComponentParameter(166, "Placement", TooltipPlacement.Top);
                tooltipBuilder.AddAttribute(167, "ChildContent", (RenderFragment)(buttonBuilder =>
                {
                    buttonBuilder.OpenComponent<LinkButton>(168);
                    buttonBuilder.AddComponentParameter(169, "Class", "deleted-user-row-action");
                    buttonBuilder.AddComponentParameter(170, "IconClass", "fal fa-undo");
                    // Disabled while a restore is pending for this account or once the restore
                    // window has passed; GetRestoreTitle gives the matching tooltip.
                    buttonBuilder.AddComponentParameter(171, "Disabled", IsRestoreInProgress(user) || !IsRestorable(user));
                    buttonBuilder.AddComponentParameter(172, "OnClick", EventCallback.Factory.Create(this, () => OpenRestoreDialog(user)));
                    buttonBuilder.AddComponentParameter(173, "Access", (AuthAccessType?)AuthAccessType.Edit);
                    buttonBuilder.CloseComponent();
                }));
                tooltipBuilder.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<Tooltip>(175);
            builder.AddComponentParameter(176, "Title", (string)Localize["DeleteUser"]);
            builder.AddComponentParameter(177, "Placement", TooltipPlacement.Top);
            builder.AddAttribute(178, "ChildContent", (RenderFragment)(buttonBuilder =>
            {
                buttonBuilder.OpenComponent<LinkButton>(179);
                buttonBuilder.AddComponentParameter(180, "Class", "deleted-user-row-action deleted-user-row-action--danger");
                buttonBuilder.AddComponentParameter(181, "IconClass", Icons.Class(IconUi.Trash, IconSize.Large));
                // Only the row being deleted shows the spinner. Other rows stay clickable, but
                // DeleteUser ignores their clicks until the running delete ends.
                buttonBuilder.AddComponentParameter(182, "IsLoading", _deletingAccountId == user.AccountId);
                buttonBuilder.AddComponentParameter(183, "OnClick", EventCallback.Factory.Create(this, () => DeleteUser(user)));
                buttonBuilder.AddComponentParameter(184, "Access", (AuthAccessType?)AuthAccessType.Delete);
                buttonBuilder.CloseComponent();
            }));
            builder.CloseComponent();

            builder.CloseElement();
        };
    }
}
