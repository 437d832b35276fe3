/*
 * Shows the users linked to one asset in a table and lets the viewer unlink them one at a time. A
 * viewer with the right permission can also link several users at once through a modal picker.
 * Rows come from the asset manager's GetUsers for AssetId, and each link or unlink call goes to
 * the same controller before the table is reloaded. OnInitializedAsync sets _canLinkUsers from the
 * current user's permissions. While it is false, the link button and the modal are left out of the
 * render tree. Users picked in the modal are held in _usersToLink until the dialog's OK handler
 * sends them.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.Components;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.AssetManager;
using TalleRex.Core.WebPortal.Dto.Documentation;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.Organization;
using System.Linq.Expressions;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.AssetManager.Assets.Components
{
    [Layout(typeof(MainLayout))]
    public class LinkedUsers : ComponentBase
    {
        /// <summary>
        /// Id of the acting user, passed to the picker as its UserId and as the first argument of
        /// every AssociateUser call.
        /// </summary>
        [Parameter]
        public int UserId { get; set; }

        /// <summary>
        /// The asset whose linked users are shown; every load, link and unlink call is made for it.
        /// </summary>
        [Parameter]
        public int AssetId { get; set; }

        [Parameter, EditorRequired]
        public string Title { get; set; }

        [Parameter, EditorRequired]
        public string IconClass { get; set; }

        /// <summary>
        /// Set by the reference capture when the table renders, so the handlers can reload it after
        /// a change.
        /// </summary>
        private ISimpleTable _table;
        /// <summary>
        /// Captured only when _canLinkUsers is true, because the dialog renders only then;
        /// LinkUsers can only be reached from a button shown under the same condition.
        /// </summary>
        private ModalDialog _linkUsersModal;
        private bool _canLinkUsers;

        [Inject]
        private AuthStateProvider AuthStateProvider { get; set; }
        [Inject]
        private IJSRuntime js { get; set; }
        [Inject]
        private NavigationManager navigationManager { get; set; }
        [Inject]
        private IAssetManagerAssetsController assetManager { get; set; }

        /// <summary>
        /// Starts as an empty array rather than null, so the OK button's Length check works before
        /// anything is picked.
        /// </summary>
        private Select2Item[] _usersToLink = [];

        /// <summary>
        /// Sequence numbers are fixed literals so the renderer's diff can match frames between
        /// renders; keep them constant and unique within each builder.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SimpleTable<DocTag>>(0);
            builder.AddComponentParameter(1, "Title", Title);
            builder.AddComponentParameter(2, "IconClass", IconClass);
            // Rows are supplied as a delegate to GetDataSource rather than as an array, and sorted
            // ascending by Name by default.
            builder.AddComponentParameter(3, "Data", new Func<Task<DocTag[]>>(GetDataSource));
            builder.AddComponentParameter(4, "DefaultOrderByAsc", (Expression<Func<DocTag, object>>)(x => x.Name));
            builder.AddAttribute(5, "Columns", (RenderFragment)(columns =>
            {
                columns.OpenComponent<SimpleColumn<DocTag>>(6);
                columns.AddComponentParameter(7, "Field", (Expression<Func<DocTag, object>>)(x => x.Name));
                columns.AddComponentParameter(8, "Sortable", true);
                columns.AddComponentParameter(9, "Searchable", true);
                columns.CloseComponent();

                columns.OpenComponent<SimpleColumn<DocTag>>(11);
                columns.AddComponentParameter(12, "Width", (int?)100);
                // Each row gets an unlink button, and the row's DocTag Id is passed to Unlink as
                // the account id to dissociate.
                columns.AddAttribute(13, "ChildContent", (RenderFragment<DocTag>)(context => cell =>
                {
                    cell.OpenComponent<LinkButton>(14);
                    cell.AddComponentParameter(15, "IconClass", "fal fa-unlink fa-lg");
                    cell.AddComponentParameter(16, "Title", LocalizationHelper.Localize<LinkedUsers>(this, "Unlink"));
                    cell.AddComponentParameter(17, "OnClick", EventCallback.Factory.Create(this, () => Unlink(context.Id)));
                    cell.CloseComponent();
                }));
                columns.CloseComponent();
            }));
            builder.AddAttribute(18, "ActionsBar", (RenderFragment)(actions =>
            {
                if (_canLinkUsers)
                {
                    actions.OpenComponent<Button>(19);
                    actions.AddComponentParameter(20, "Class", "mr-1");
                    actions.AddComponentParameter(21, "IconClass", "far fa-link");
                    actions.AddComponentParameter(22, "OnClick", EventCallback.Factory.Create(this, LinkUsers));
                    actions.AddAttribute(23, "ChildContent", (RenderFragment)(content =>
                        content.AddContent(24, LocalizationHelper.Localize<LinkedUsers>(this, "LinkUsers"))));
                    actions.CloseComponent();
                }
            }));
            builder.AddComponentReferenceCapture(25, component => _table = (SimpleTable<DocTag>)component);
            builder.CloseComponent();

            if (_canLinkUsers)
            {
                builder.OpenComponent<ModalDialog>(26);
                builder.AddComponentParameter(27, "Title", LocalizationHelper.Localize<LinkedUsers>(this, "LinkUsersTitle"));
                // This is recomputed on every render, so OK is disabled while no user is picked
                // and again after a successful link clears the selection.
                builder.AddComponentParameter(28, "OkButtonDisabled", _usersToLink.Length == 0);
                builder.AddComponentParameter(29, "OnOkButtonClick", EventCallback.Factory.Create(this, LinkUsersOkClick));
                builder.AddAttribute(30, "ChildContent", (RenderFragment)(content =>
                {
                    content.OpenComponent<EditorWithLabel>(31);
                    content.AddComponentParameter(32, "Label", LocalizationHelper.Localize<LinkedUsers>(this, "Users"));
                    content.AddAttribute(33, "ChildContent", (RenderFragment)(editor =>
                    {
                        editor.OpenComponent<OrgUsersSelector>(34);
                        editor.AddComponentParameter(35, "Multiple", true);
                        editor.AddComponentParameter(36, "UserId", (int?)UserId);
                        editor.AddComponentParameter(37, "SelectedItems", _usersToLink);
                        editor.AddComponentParameter(38, "SelectedItemsChanged", EventCallback.Factory.Create<Select2Item[]>(this, value => _usersToLink = value));
                        editor.CloseComponent();
                    }));
                    content.CloseComponent();
                }));
                builder.AddComponentReferenceCapture(39, component => _linkUsersModal = (ModalDialog)component);
                builder.CloseComponent();
            }
        }

        /// <summary>
        /// Shows the spinner, then asks for confirmation; only when the user confirms does it
        /// dissociate the account from AssetId, reload the table and show a success toast. Any
        /// exception is shown as an error toast, and the spinner is disposed in finally whenever
        /// one was returned.
        /// </summary>
        private async Task Unlink(int accountId)
        {
            GlobalSpinner spinner = await JsHelper.ShowSpinner(js);
            try
            {
                if (await JsHelper.Confirm(js, LocalizationHelper.Localize<LinkedUsers>(this, "UnlinkConfirm")))
                {
                    await assetManager.DissociateUser(AssetId, accountId);
                    await _table.Reload(true);
                    await JsHelper.ToastSuccess(js);
                }
            }
            catch (Exception exc)
            {
                await ErrorHelper.ToastError(js, exc);
            }
            finally
            {
                if (spinner != null)
                {
                    await spinner.DisposeAsync();
                }
            }
        }

        private async Task LinkUsers()
        {
            await _linkUsersModal.OpenDialog();
        }

        /// <summary>
        /// Associates the selected users one by one, parsing each Value as the account id and
        /// passing its Text along. If a call fails or a Value is not numeric, the loop stops at
        /// that point. Users already associated stay linked, the table is not reloaded and the
        /// selection is kept, and only the error toast is shown.
        /// </summary>
        private async Task LinkUsersOkClick()
        {
            GlobalSpinner spinner = await JsHelper.ShowSpinner(js);
            try
            {
                foreach (Select2Item user in _usersToLink)
                {
                    await assetManager.AssociateUser(UserId, AssetId, int.Parse(user.Value), user.Text);
                }
                await _table.Reload(true);
                // Cleared only after every call and the reload have succeeded.
                _usersToLink = [];
                await JsHelper.ToastSuccess(js);
            }
            catch (Exception exc)
            {
                await ErrorHelper.ToastError(js, exc);
            }
            finally
            {
                if (spinner != null)
                {
                    await spinner.DisposeAsync();
                }
            }
        }

        private async Task<DocTag[]> GetDataSource()
        {
            return await assetManager.GetUsers(AssetId);
        }

        /// <summary>
        /// The check awaits the current user, and any render Blazor performs while that await is
        /// pending still sees _canLinkUsers as false.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            _canLinkUsers = DocTagPermissions.CanTagOrgUsers(await AuthStateProvider.GetCurrentUser());
            await base.OnInitializedAsync();
        }
    }
}
