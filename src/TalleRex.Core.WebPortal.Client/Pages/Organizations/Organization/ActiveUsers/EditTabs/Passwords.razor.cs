/*
 * Shows the passwords linked to one organization account in a paged, sortable table, with buttons
 * to add, edit, unlink and delete them. On initialization it resolves the package owner's user id
 * from PackageId, toasts any availability message, then sets isReady, which swaps the loading
 * spinner for the list. The render tree is built by hand, and the table pulls each page through
 * GetPasswordsAsync. Creation goes through a modal held by a captured reference, and its success
 * callback, Unlink and OnDeleteClick all refresh the list through the captured table reference.
 * Both references are assigned only during rendering, so the handlers depend on a render having
 * already happened.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.Components;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.Passwords.Components;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.Organizations;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Documentation;
using TalleRex.Core.WebPortal.Dto.Documentation.Passwords;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Shared;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

// ReSharper disable once CheckNamespace
namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.EditTabs
{
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/organizations/organization/active-users/edit-tabs/passwords")]
    public class Passwords : ComponentBase
    {
        /// <summary>
        /// Added as a bare attribute to each raw element this component emits, so that styles keyed
        /// on that attribute also match markup written in C# rather than in a .razor template.
        /// </summary>
        private const string CssScope = "b-cfbb4kgm8i";

        /// <summary>
        /// Owner of the package, resolved once in OnInitializedAsync and zero until then; every
        /// backend call, the creation modal and the edit URL pass this value, while AccountId only
        /// identifies the linked account.
        /// </summary>
        private int userId;
        /// <summary>
        /// Stays false until initialization finishes and drives both the container spinner and the
        /// early return in RenderTabContent.
        /// </summary>
        private bool isReady;
        /// <summary>
        /// Both references start as null! and are filled by AddComponentReferenceCapture during
        /// rendering, so calling Reload or OpenDialog before the component has rendered would
        /// dereference null.
        /// </summary>
        private SimpleTable<DocPasswordRow> table = null!;
        private LinkedPasswordCreationModal createPasswordModal = null!;

        [Inject]
        private IPackageController PackageProxy { get; set; } = null!;

        [Inject]
        private IDocLinkedPasswordsController DocLinkedPasswords { get; set; } = null!;

        [Inject]
        private IDocPasswordsController DocPasswords { get; set; } = null!;

        [Inject]
        private NavigationManager NavigationManager { get; set; } = null!;

        [Inject]
        private IJSRuntime Js { get; set; } = null!;

        [Inject]
        private IconsService I { get; set; } = null!;

        /// <summary>
        /// All three ids come from the query string, and an id that is absent or not a number is
        /// left at its default of 0.
        /// </summary>
        [Parameter]
        [SupplyParameterFromQuery(Name = "accountId")]
        public int AccountId { get; set; }

        [Parameter]
        [SupplyParameterFromQuery(Name = "orgItemId")]
        public int OrgItemId { get; set; }

        [Parameter]
        [SupplyParameterFromQuery(Name = "packageId")]
        public int PackageId { get; set; }

        protected override async Task OnInitializedAsync()
        {
            // Awaited before anything else because the availability check and every later call are
            // keyed on the owner id.
            userId = await PackageProxy.GetPackageOwner(PackageId);

            var availability = await DocPasswords.GetAvailabilityStatus(userId);
            // The toast appears only when the check fails and carries a non-blank message; in
            // every case the page still becomes ready and shows the table.
            if (!availability.IsAvailable && !string.IsNullOrWhiteSpace(availability.Message))
                await JsHelper.ToastError(Js, availability.Message);

            isReady = true;
            await base.OnInitializedAsync();
        }

        private async Task<SimpleTablePagedData<DocPasswordRow>> GetPasswordsAsync(SimpleTablePagedFilter filter)
        {
            try
            {
                // Passwords are filtered to those linked to this account (AccountId with
                // DocTagType.OrgUser) and fetched for the owner resolved in OnInitializedAsync.
                return await TableDataHelper.ForSimpleTable(
                    DocLinkedPasswords.GetPasswords(
                        userId,
                        AccountId,
                        DocTagType.OrgUser,
                        TableDataHelper.ToDto(filter)));
            }
            catch (Exception e)
            {
                // The exception is reported as a toast and then falls through, so the table shows
                // no rows instead of failing.
                await ErrorHelper.ToastError(Js, e);
            }

            // Reached only after an exception; only Data is set, and every other paging field
            // keeps its default.
            return new SimpleTablePagedData<DocPasswordRow> { Data = Array.Empty<DocPasswordRow>() };
        }

        private async Task CreatePassword()
        {
            // The modal already holds the user, org item and linked account from its render
            // parameters, so opening it takes no arguments.
            await createPasswordModal.OpenDialog();
        }

        private async Task OnCreationSuccess()
        {
            // The table is reloaded so that the newly linked password appears with the current
            // paging and sort.
            await JsHelper.ToastSuccess(Js);
            await table.Reload();
        }

        private async Task OnCreationError(Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }

        private async Task Unlink(int passwordId)
        {
            // If the user cancels the confirmation, nothing is called and no toast appears.
            if (await JsHelper.Confirm(Js, LocalizationHelper.Localize<Passwords>(this, "UnlinkConfirm")))
            {
                try
                {
                    // The spinner is released by await using when the block exits, whether or not
                    // the call throws, so it is gone before the catch shows the error.
                    await using (await JsHelper.ShowSpinner(Js))
                    {
                        // Removes the link between this password and the account, passed as an
                        // OrgUser tag; unlike OnDeleteClick, the call names the owner and the
                        // account as well as the password id.
                        await DocLinkedPasswords.UnlinkPassword(userId, AccountId, DocTagType.OrgUser, passwordId);
                        await JsHelper.ToastSuccess(Js);
                        await table.Reload();
                    }
                }
                catch (Exception ex)
                {
                    await ErrorHelper.ToastError(Js, ex);
                }
            }
        }

        private async Task OnDeleteClick(int id, string title)
        {
            // The row title is placed into the localized template's first placeholder, so a title
            // of "VPN" appears inside the confirmation text wherever the template puts {0}.
            if (await JsHelper.Confirm(Js,
                string.Format(LocalizationHelper.Localize<Passwords>(this, "ConfirmDelete"), title)))
            {
                try
                {
                    await using (await JsHelper.ShowSpinner(Js))
                    {
                        // Delete receives only the password id, with no owner or account.
                        await DocPasswords.Delete(id);
                        await JsHelper.ToastSuccess(Js);
                        await table.Reload();
                    }
                }
                catch (Exception ex)
                {
                    await ErrorHelper.ToastError(Js, ex);
                }
            }
        }

        private string BuildEditUrl(int id)
        {
            // For password 7 on account 12, the query carries a password id of 7 and an account id
            // of 12, and BuildUrl adds userId, PackageId and OrgItemId so the edit page can return
            // to the same context.
            var url = Control.DocumentationPasswords_Edit;

            var queryParams = new QueryParams
            {
                { QueryParam.DocumentationPasswords_PasswordId, $"{id}" },
                { QueryParam.SpaceExchangeServer_All_AccountId, $"{AccountId}" },
            };

            return UrlInfo.BuildUrl(url, userId: userId, packageId: PackageId, orgItemId: OrgItemId, queryParams);
        }

        /// <summary>
        /// Sequence numbers are fixed literals tied to each call site so the renderer can match
        /// frames between renders; every nested fragment starts again at 0 because it writes into
        /// its own builder frame.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The layout and the creation modal are siblings, so the modal renders even while the
            // spinner is shown and its reference is captured on the first render.
            builder.OpenComponent<ActiveUserLayout>(0);
            builder.AddComponentParameter(1, "CssClass", "table-view");
            builder.AddAttribute(2, "ChildContent", (RenderFragment)RenderPageContainer);
            builder.CloseComponent();

            builder.OpenComponent<LinkedPasswordCreationModal>(3);
            builder.AddComponentParameter(4, "UserId", userId);
            builder.AddComponentParameter(5, "OrgItemId", (int?)OrgItemId);
            builder.AddComponentParameter(6, "LinkedItemId", AccountId);
            builder.AddComponentParameter(7, "LinkedItemType", DocTagType.OrgUser);
            // Creating the callback with this as receiver makes this component re-render after the
            // modal raises it.
            builder.AddComponentParameter(8, "OnSuccess", EventCallback.Factory.Create(this, OnCreationSuccess));
            builder.AddComponentParameter(9, "OnError", EventCallback.Factory.Create<Exception>(this, OnCreationError));
            builder.AddComponentReferenceCapture(10, value => createPasswordModal = (LinkedPasswordCreationModal)value);
            builder.CloseComponent();
        }

        private void RenderPageContainer(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageContainerExt>(0);
            builder.AddComponentParameter(1, "Control", Control.SpaceExchangeServer_EditUser);
            // Shows the container's spinner while loading; RenderTabContent also draws its own
            // spinner in that state.
            builder.AddComponentParameter(2, "ShowSpinner", !isReady);
            builder.AddComponentParameter(3, "ContainerClass", "");
            builder.AddAttribute(4, "ChildContent", (RenderFragment)RenderTabContent);
            builder.CloseComponent();
        }

        private void RenderTabContent(RenderTreeBuilder builder)
        {
            // The user tabs render before the readiness check, so tab navigation is available
            // while the data loads.
            builder.OpenComponent<UserTabs>(0);
            builder.AddComponentParameter(1, "AccountId", AccountId);
            builder.AddComponentParameter(2, "PackageId", PackageId);
            builder.AddComponentParameter(3, "OrgItemId", OrgItemId);
            builder.AddComponentParameter(4, "SelectedTabType", UserTabType.Passwords);
            builder.CloseComponent();

            // Returning here means the table is not rendered and its reference is not captured
            // until initialization completes.
            if (!isReady)
            {
                builder.OpenComponent<Spinner>(5);
                builder.AddComponentParameter(6, "DisplayLabel", true);
                builder.CloseComponent();
                return;
            }

            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "doc-list-container");
            builder.AddAttribute(9, CssScope);

            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "doc-list-form");
            builder.AddAttribute(12, CssScope);

            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "doc-list-add-btn-wrapper");
            builder.AddAttribute(15, CssScope);

            // This button opens the creation modal, and the page refreshes the list only after the
            // modal reports success.
            builder.OpenComponent<Button>(16);
            builder.AddComponentParameter(17, "Style", ButtonStyle.Primary);
            builder.AddComponentParameter(18, "OnClick", EventCallback.Factory.Create(this, CreatePassword));
            builder.AddComponentParameter(19, "IconClass", I.Class(IconUi.Plus, IconSize.Medium));
            builder.AddAttribute(20, "ChildContent", (RenderFragment)(content =>
                content.AddContent(0, LocalizationHelper.Localize<Passwords>(this, "Button_AddPassword"))));
            builder.CloseComponent();

            builder.CloseElement();
            builder.CloseElement();

            builder.OpenComponent<SimpleTable<DocPasswordRow>>(21);
            // The table calls this delegate for every page, sort or page-size change and on each
            // Reload.
            builder.AddComponentParameter(22, "PagedData",
                new Func<SimpleTablePagedFilter, Task<SimpleTablePagedData<DocPasswordRow>>>(GetPasswordsAsync));
            // Default ordering is by Description ascending, the same field as the first sortable
            // column.
            builder.AddComponentParameter(23, "DefaultOrderByAsc",
                (Expression<Func<DocPasswordRow, object>>)(x => x.Description));
            builder.AddComponentParameter(24, "ShowInPanel", false);
            builder.AddComponentParameter(25, "ShowColumnVisibility", true);
            builder.AddComponentParameter(26, "ShowPager", true);
            builder.AddComponentParameter(27, "ShowPageSize", true);
            builder.AddAttribute(28, "Columns", (RenderFragment)RenderColumns);
            builder.AddComponentReferenceCapture(29, value => table = (SimpleTable<DocPasswordRow>)value);
            builder.CloseComponent();

            builder.CloseElement();
        }

        private void RenderColumns(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SimpleColumn<DocPasswordRow>>(0);
            // The column is bound to Description for sorting, while its cells are drawn by
            // RenderDescription rather than from the raw value.
            builder.AddComponentParameter(1, "Field", (Expression<Func<DocPasswordRow, object>>)(x => x.Description));
            builder.AddComponentParameter(2, "Sortable", true);
            builder.AddComponentParameter(3, "Collapsible", false);
            builder.AddComponentParameter(4, "ChildContent", (RenderFragment<DocPasswordRow>)RenderDescription);
            builder.CloseComponent();

            builder.OpenComponent<SimpleColumn<DocPasswordRow>>(5);
            builder.AddComponentParameter(6, "Title", LocalizationHelper.Localize<Passwords>(this, "Column_Tags"));
            builder.AddComponentParameter(7, "ChildContent", (RenderFragment<DocPasswordRow>)RenderTags);
            builder.CloseComponent();

            builder.OpenComponent<SimpleColumn<DocPasswordRow>>(8);
            builder.AddComponentParameter(9, "Width", (int?)160);
            builder.AddComponentParameter(10, "Title", LocalizationHelper.Localize<Passwords>(this, "Column_CreatedDate"));
            // The field expression converts the stored time to the client's local time zone, so
            // the column shows local time.
            builder.AddComponentParameter(11, "Field", (Expression<Func<DocPasswordRow, object>>)(x => x.CreatedDate.ToLocalTime()));
            builder.AddComponentParameter(12, "Sortable", true);
            builder.CloseComponent();

            builder.OpenComponent<SimpleColumn<DocPasswordRow>>(13);
            builder.AddComponentParameter(14, "Width", (int?)160);
            builder.AddComponentParameter(15, "Title", LocalizationHelper.Localize<Passwords>(this, "Column_UpdatedDate"));
            builder.AddComponentParameter(16, "Field", (Expression<Func<DocPasswordRow, object>>)(x => x.UpdatedDate.ToLocalTime()));
            builder.AddComponentParameter(17, "Sortable", true);
            builder.CloseComponent();

            builder.OpenComponent<SimpleColumn<DocPasswordRow>>(18);
            builder.AddComponentParameter(19, "Width", (int?)120);
            // No Title or ChildContent is given, so this column's header and cells depend on how
            // SimpleColumn handles a bare Field.
            builder.AddComponentParameter(20, "Field", (Expression<Func<DocPasswordRow, object>>)(x => x.IsAuthorizationRequired));
            builder.CloseComponent();

            builder.OpenComponent<SimpleColumn<DocPasswordRow>>(21);
            builder.AddComponentParameter(22, "Width", (int?)132);
            builder.AddComponentParameter(23, "Title", LocalizationHelper.Localize<Passwords>(this, "Column_Actions"));
            builder.AddComponentParameter(24, "ChildContent", (RenderFragment<DocPasswordRow>)RenderActions);
            builder.CloseComponent();
        }

        /// <summary>
        /// Each row-level fragment closes over its row, so every cell renders and acts on its own
        /// record.
        /// </summary>
        private RenderFragment RenderDescription(DocPasswordRow row) => builder =>
        {
            builder.OpenComponent<PasswordDescriptionCell>(0);
            builder.AddComponentParameter(1, "Row", row);
            builder.AddComponentParameter(2, "UserId", userId);
            builder.CloseComponent();
        };

        private RenderFragment RenderTags(DocPasswordRow row) => builder =>
        {
            builder.OpenComponent<TagsCell>(0);
            builder.AddComponentParameter(1, "RecordType", DocItemType.Password);
            // The tags cell is keyed only by the Password record type and the row id, and no user
            // or account is passed to it.
            builder.AddComponentParameter(2, "RecordId", row.Id);
            builder.CloseComponent();
        };

        private RenderFragment RenderActions(DocPasswordRow row) => builder =>
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "d-flex passwords-actions");
            builder.AddAttribute(2, CssScope);

            builder.OpenComponent<LinkButton>(3);
            // Editing also requires the row not to be disabled, while unlink and delete only need
            // access, so a disabled row can still be unlinked or deleted.
            builder.AddComponentParameter(4, "Visible", row != null && row.Access == DocRowAccessType.HasAccess && !row.IsDisabled);
            builder.AddComponentParameter(5, "IconClass", "brilalin-pencil");
            builder.AddComponentParameter(6, "Title", LocalizationHelper.Localize<Passwords>(this, "Action_Edit"));
            // The edit URL is built for every row, including rows whose edit button is hidden.
            builder.AddComponentParameter(7, "Url", BuildEditUrl(row!.Id));
            builder.CloseComponent();

            builder.OpenComponent<LinkButton>(8);
            builder.AddComponentParameter(9, "Visible", row.Access == DocRowAccessType.HasAccess);
            builder.AddComponentParameter(10, "IconClass", "fal fa-unlink fa-lg");
            builder.AddComponentParameter(11, "Title", LocalizationHelper.Localize<Passwords>(this, "Action_Unlink"));
            // The lambda captures this row's id, so clicking calls Unlink for that password only.
            builder.AddComponentParameter(12, "OnClick", EventCallback.Factory.Create(this, () => Unlink(row.Id)));
            builder.CloseComponent();

            builder.OpenComponent<LinkButton>(13);
            builder.AddComponentParameter(14, "Visible", row.Access == DocRowAccessType.HasAccess);
            builder.AddComponentParameter(15, "IconClass", "brilalin-trash");
            builder.AddComponentParameter(16, "Title", LocalizationHelper.Localize<Passwords>(this, "Action_Delete"));
            // The row description is passed as the title that OnDeleteClick puts into the delete
            // confirmation text.
            builder.AddComponentParameter(17, "OnClick", EventCallback.Factory.Create(this, () => OnDeleteClick(row.Id, row.Description)));
            builder.CloseComponent();

            builder.CloseElement();
        };
    }
}
