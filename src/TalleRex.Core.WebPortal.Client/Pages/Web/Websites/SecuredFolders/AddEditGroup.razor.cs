/*
 * Blazor page for creating or editing a secured-folder web group: the group's name and its
 * members, picked from the website's secured users. Query parameters supply the website, package
 * and group name. On init, a group is loaded only when a name is given; otherwise the page is in
 * create mode and the name box is editable. The members table fetches all secured users and, on
 * each refresh, preselects those already in the group. Submitting copies the selected names into
 * the model, saves it, shows a toast and returns to the website's Secured Folders tab.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Controllers.Web;
using TalleRex.Core.WebPortal.Dto.Web;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using EditForm = TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm;

namespace TalleRex.Core.WebPortal.Client.Pages.Web.Websites.SecuredFolders;

[Layout(typeof(MainLayout))]
[Route("/web/websites/add-edit-webgroup")]
public class AddEditGroup : ComponentBase
{
    #region Parameters

    [Inject]
    IconsService Icon { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "id")]
    public int WebsiteId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "name")]
    public string Name { get; set; }

    [Inject]
    NavigationManager Nav { get; set; }

    [Inject]
    IJSRuntime JS { get; set; }

    [Inject]
    IWebsiteController WebsiteController { get; set; }

    /// <summary>
    /// Captured during rendering, so it stays null until the form has rendered once; BindGroup,
    /// OnRefreshed and SaveAsync all cope with that.
    /// </summary>
    private SimpleTable<WebUserUi> _userTable;

    /// <summary>
    /// Starts empty for a new group and is replaced wholesale by BindGroup when an existing group
    /// is loaded.
    /// </summary>
    WebGroupUi _model = new();

    /// <summary>
    /// True only when no group name was passed, so an existing group's name is shown read-only.
    /// </summary>
    private bool _editMode;

    private bool _isLoading;

    /// <summary>
    /// The setter re-renders at once, so the Cancel button's disabled state and the Save button's
    /// loading state switch while the save is still awaiting the server.
    /// </summary>
    public bool IsLoading
    {
        get => _isLoading;
        set
        {
            _isLoading = value;
            StateHasChanged();
        }
    }

    #endregion Parameters

    #region Layout

    /// <summary>
    /// Sequence numbers restart at 0 inside each nested fragment; they only need to be unique and
    /// constant within one builder so Blazor's diff can match frames between renders.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "secured-folder-detail-page");
        builder.OpenComponent<PageContainerExt>(2);
        builder.AddComponentParameter(3, "Control", Control.SpaceWebSites_AddEditWebGroup);
        builder.AddComponentParameter(4, "AccessControl", Control.SpaceWebSites_Index);
        // Cast to the nullable type so the parameter value matches the nullable type used for the
        // cast.
        builder.AddComponentParameter(5, "Access", (AuthAccessType?)AuthAccessType.Read);
        // The title delegate ignores its argument and always returns the localized "Title" text.
        builder.AddComponentParameter(6, "GetTitle", new Func<string, string>(_ => LocalizationHelper.Localize(this, "Title")));
        builder.AddComponentParameter(7, "ContainerClass", "");
        builder.AddComponentParameter(8, "BodyClass", "panel-content");
        builder.AddAttribute(9, "ChildContent", (RenderFragment)(pageBuilder =>
        {
            pageBuilder.OpenComponent<EditForm>(0);
            pageBuilder.AddComponentParameter(1, "Model", (object)_model);
            pageBuilder.AddComponentParameter(2, "ValidationType", FormValidationType.DataAnnotations);
            // Runs only after DataAnnotations validation of the model succeeds, so an invalid name
            // never reaches SaveAsync.
            pageBuilder.AddComponentParameter(3, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SaveAsync));
            pageBuilder.AddAttribute(4, "ChildContent", (RenderFragment<EditContext>)(context => formBuilder =>
            {
                formBuilder.OpenElement(0, "div");
                formBuilder.AddAttribute(1, "class", "secured-folder-detail-content panel-body-content");

                formBuilder.OpenElement(2, "div");
                formBuilder.AddAttribute(3, "class", "secured-folder-detail-fields");
                formBuilder.OpenElement(4, "div");
                formBuilder.AddAttribute(5, "class", "secured-folder-detail-group-name");
                formBuilder.OpenComponent<EditorWithLabelFor<string>>(6);
                // Points the label and validation messages at the model's Name property.
                formBuilder.AddComponentParameter(7, "For", (Expression<Func<string>>)(() => _model.Name));
                formBuilder.AddComponentParameter(8, "ChildContent", (RenderFragment)(editorBuilder =>
                {
                    editorBuilder.OpenComponent<TextInput<string>>(0);
                    editorBuilder.AddComponentParameter(1, "Disabled", !_editMode);
                    editorBuilder.AddComponentParameter(2, "Value", _model.Name);
                    // Manual two-way binding: each edit writes straight into the current model,
                    // which is the object EditForm validates.
                    editorBuilder.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _model.Name = value));
                    editorBuilder.CloseComponent();
                }));
                formBuilder.CloseComponent();
                formBuilder.CloseElement();
                formBuilder.CloseElement();

                formBuilder.OpenElement(9, "section");
                formBuilder.AddAttribute(10, "class", "secured-folder-detail-section");
                formBuilder.OpenElement(11, "h3");
                formBuilder.AddContent(12, LocalizationHelper.Localize(this, "Members"));
                formBuilder.CloseElement();
                formBuilder.OpenComponent<SimpleTable<WebUserUi>>(13);
                // Each load lists every secured user of the website, not just group members;
                // membership is shown by selection instead.
                formBuilder.AddComponentParameter(14, "Data", new Func<Task<WebUserUi[]>>(() => WebsiteController.GetSecuredUsers(WebsiteId)));
                // Selection is the membership editor; SaveAsync reads the selected rows back as
                // the group's user list.
                formBuilder.AddComponentParameter(15, "Selectable", true);
                formBuilder.AddComponentParameter(16, "OnRefreshed", EventCallback.Factory.Create(this, OnRefreshed));
                formBuilder.AddComponentParameter(17, "ShowInPanel", false);
                formBuilder.AddAttribute(18, "Columns", (RenderFragment)(columnsBuilder =>
                {
                    columnsBuilder.OpenComponent<SimpleColumn<WebUserUi>>(0);
                    columnsBuilder.AddComponentParameter(1, "Field", (Expression<Func<WebUserUi, object>>)(x => x.Name));
                    columnsBuilder.AddComponentParameter(2, "ChildContent", (RenderFragment<WebUserUi>)(user => cellBuilder =>
                    {
                        // The null-conditional guard renders an empty cell instead of throwing if
                        // a row is null.
                        cellBuilder.AddContent(0, user?.Name);
                    }));
                    columnsBuilder.CloseComponent();
                }));
                formBuilder.AddComponentReferenceCapture(19, value => _userTable = (SimpleTable<WebUserUi>)value);
                formBuilder.CloseComponent();
                formBuilder.CloseElement();
                formBuilder.CloseElement();

                formBuilder.OpenElement(20, "div");
                formBuilder.AddAttribute(21, "class", "secured-folder-detail-actions");
                formBuilder.OpenComponent<Button>(22);
                formBuilder.AddComponentParameter(23, "Class", "secured-folder-detail-cancel");
                formBuilder.AddComponentParameter(24, "Style", ButtonStyle.Light);
                formBuilder.AddComponentParameter(25, "Disabled", IsLoading);
                formBuilder.AddComponentParameter(26, "OnClick", EventCallback.Factory.Create(this, RedirectBack));
                formBuilder.AddComponentParameter(27, "ChildContent", (RenderFragment)(buttonBuilder =>
                {
                    buttonBuilder.AddContent(0, LocalizationHelper.Localize(this, "Cancel"));
                }));
                formBuilder.CloseComponent();
                formBuilder.OpenComponent<Button>(28);
                formBuilder.AddComponentParameter(29, "IconClass", "fas fa-check");
                formBuilder.AddComponentParameter(30, "Type", ButtonType.Submit);
                formBuilder.AddComponentParameter(31, "Style", ButtonStyle.Primary);
                formBuilder.AddComponentParameter(32, "IsLoading", IsLoading);
                formBuilder.AddComponentParameter(33, "ChildContent", (RenderFragment)(buttonBuilder =>
                {
                    buttonBuilder.AddContent(0, LocalizationHelper.Localize(this, "Save"));
                }));
                formBuilder.CloseComponent();
                formBuilder.CloseElement();
            }));
            pageBuilder.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseElement();
    }

    #endregion Layout

    #region Life Cycle

    protected override async Task OnInitializedAsync()
    {
        await BindGroup();
        await base.OnInitializedAsync();
    }

    #endregion Life Cycle

    #region Data

    /// <summary>
    /// An empty or null name means create mode: the blank model is kept and the name field is
    /// enabled.
    /// </summary>
    async Task BindGroup()
    {
        if (string.IsNullOrEmpty(Name))
        {
            _editMode = true;
            return;
        }
        _model = await WebsiteController.GetSecuredGroup(WebsiteId, Name);
        // On first load the table may not exist yet, hence the conditional call; when it does
        // exist, it is refreshed so its rows reflect the newly loaded group.
        _userTable?.Refresh();
    }

    /// <summary>
    /// Runs after the table reloads its data and ticks every row whose name appears in the model's
    /// user list.
    /// </summary>
    async Task OnRefreshed()
    {
        if (_userTable == null) return;

        // Matching is exact string equality on names. For example, with Users ["u1", "u3"] and
        // rows u1, u2, u3, rows u1 and u3 are selected.
        await _userTable.SelectWhere(x => _model.Users.Exists(u => u == x.Name));
    }

    #endregion Data

    #region Actions

    string GetWebsitesPageUrl() => UrlInfo.BuildUrl(Control.SpaceWebSites_EditItem);

    async Task SaveAsync()
    {
        // Rebuilds the member list from the current selection, replacing whatever was loaded. If
        // the table was never captured, the group is saved with an empty list.
        _model.Users = _userTable?.Selected.Select(x => x.Name).ToList() ?? new();
        try
        {
            // Set before the call so the buttons reflect the pending save during the await.
            IsLoading = true;
            await WebsiteController.UpdateSecuredGroup(WebsiteId, _model);
            await JS.ToastSuccess(LocalizationHelper.Localize(this, "UpdateSecureGroupsSuccess"));
            // Navigation happens only after a successful update; on failure the error toast is
            // shown and the user stays on the form with their edits.
            RedirectBack();
        }
        catch (Exception ex)
        {
            await JS.ToastError(ex);
        }
        finally
        {
            // Resets in every case, so a failed save leaves the form usable again.
            IsLoading = false;
        }
    }

    private void RedirectBack()
    {
        // Returns to the website edit page for the same package and website. The tab query value
        // opens it on the Secured Folders tab rather than its default tab.
        Nav.NavigateTo(
                     UrlInfo.BuildUrl(
                     Control.SpaceWebSites_EditItem,
                     packageId: PackageId,
                     queryParams: new()
                     {
                         { QueryParam.Websites_ItemId, WebsiteId.ToString() },
                         { new QueryParam("tab"), WebsiteTabsUi.SecuredFolders.ToString() },
                     })
         );
    }

    #endregion Actions
}
