/*
 * Shows a page that creates a new site collection or edits the quotas of an existing one,
 * depending on whether the SiteCollectionId query value is zero. OnInitializedAsync loads data
 * through the injected controller proxy into _model and, in create mode, into the owner and
 * language lists. The render methods read that shared state: the page shows a spinner until _model
 * is set, then a create form or an edit form. OnSave submits through the same proxy and navigates
 * back to the list page. The _isLoading and _isSaving flags are set around these async calls so
 * the container and the buttons can show busy states.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.SharePointOnline.Sites.Components;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Client.Shared.Quotas;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.FormControls.MessageBox;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.SharePointOnline;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.SharePointOnline;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using System.Globalization;
using System.Linq.Expressions;
using EditContext = Microsoft.AspNetCore.Components.Forms.EditContext;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.SharePointOnline.Sites;

/// <summary>
/// The page needs an authenticated user. Its three route inputs come from the query string, and any
/// input left out binds as 0.
/// </summary>
[Authorize]
[Layout(typeof(MainLayout))]
[Route("/organizations/share-point-online/sites/edit")]
public class Edit : ComponentBase
{
    [Inject]
    private IJSRuntime JS { get; set; } = null!;

    [Inject]
    private NavigationManager navigationManager { get; set; } = null!;

    [Inject]
    private ISharePointOnlineController SiteCollectionProxy { get; set; } = null!;

    /// <summary>
    /// The organization item id is sent with every proxy call and is included in every list and
    /// permissions URL the page builds.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }

    /// <summary>
    /// A value of zero, including when the query value is absent, selects create mode everywhere in
    /// this class. Any other value selects edit mode for that site collection.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "SiteCollectionID")]
    public int SiteCollectionId { get; set; }

    /// <summary>
    /// The reference capture in BuildRenderTree assigns this field after the container component is
    /// created.
    /// </summary>
    public PageContainerExt _container = null!;

    /// <summary>
    /// The model stays null until a load succeeds. If loading throws, it stays null and
    /// BuildPageContent keeps showing its inline spinner.
    /// </summary>
    private SharePointOnlineSiteUi? _model;
    /// <summary>
    /// The flag starts true so the very first render, which happens before the first await in
    /// OnInitializedAsync completes, shows the container spinner.
    /// </summary>
    private bool _isLoading = true;
    /// <summary>
    /// OnSave sets this flag, and it is passed as IsLoading to the create submit button and as
    /// IsSaveLoading to the edit panel.
    /// </summary>
    private bool _isSaving;
    private MessageBox? _messageBox;
    /// <summary>
    /// The owner and language lists are filled only in create mode. In edit mode they stay empty
    /// arrays, so nothing null ever reaches a dropdown.
    /// </summary>
    private DropDownItem[] _owners = [];
    private IntKeyValueUi[] _langs = [];

    /// <summary>
    /// The render tree is built by hand. Each sequence number must stay fixed for its position in
    /// code, because the renderer diffs frames by these numbers. The container checks Update access
    /// against the site collections list control.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageContainerExt>(0);
        builder.AddComponentParameter(1, "Control", Control.SpaceExchangeServer_SharepointEditSitecollection);
        builder.AddComponentParameter(2, "ShowSpinner", _isLoading);
        builder.AddComponentParameter(3, "AccessControl", Control.SpaceExchangeServer_SharepointOnlineSitecollections);
        builder.AddComponentParameter(4, "Access", (AuthAccessType?)AuthAccessType.Update);
        builder.AddAttribute(5, "ChildContent", (RenderFragment)BuildPageContent);
        // Sequence 174 is used because it is not used by any other frame in the class.
        builder.AddComponentReferenceCapture(174, value => _container = (PageContainerExt)value);
        builder.CloseComponent();
    }

    private void BuildPageContent(RenderTreeBuilder builder)
    {
        // This branch also covers a failed load, in which case the spinner stays until the user
        // leaves the page.
        if (_model == null)
        {
            builder.OpenComponent<Spinner>(6);
            builder.AddComponentParameter(7, "DisplayLabel", true);
            builder.CloseComponent();
            return;
        }

        // The MessageBox comes before either form and is captured into _messageBox on every render
        // that has a model.
        builder.OpenComponent<MessageBox>(8);
        builder.AddComponentReferenceCapture(9, value => _messageBox = (MessageBox)value);
        builder.CloseComponent();

        // In create mode, an empty SiteCollectionId renders the create form and returns early.
        if (SiteCollectionId == 0)
        {
            builder.OpenComponent<EditForm>(10);
            builder.AddComponentParameter(11, "Model", _model);
            builder.AddComponentParameter(12, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, OnSave));
            // The lambda ignores the EditContext it receives and returns the BuildCreateFields
            // method group as the form body.
            builder.AddAttribute(13, "ChildContent", (RenderFragment<EditContext>)(context => BuildCreateFields));
            builder.CloseComponent();
            return;
        }

        // The edit form uses its own sequence range, starting at 84, separate from the create
        // form's range. This keeps the two branches from being diffed against each other.
        builder.OpenComponent<EditForm>(84);
        builder.AddComponentParameter(85, "Model", _model);
        builder.AddComponentParameter(86, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, OnSave));
        builder.AddAttribute(87, "ChildContent", (RenderFragment<EditContext>)(context => BuildEditFields));
        builder.CloseComponent();
    }

    /// <summary>
    /// In create mode, every field is editable. Each field is wrapped in EditorWithLabelFor, whose
    /// For expression points at the matching model property. Each ValueChanged callback writes the
    /// new value straight into _model, so OnSave sends exactly what is on screen.
    /// </summary>
    private void BuildCreateFields(RenderTreeBuilder builder)
    {
        builder.OpenComponent<EditorWithLabelFor<string>>(14);
        builder.AddComponentParameter(15, "For", (Expression<Func<string>>)(() => _model!.Name));
        builder.AddAttribute(16, "ChildContent", (RenderFragment)(field =>
        {
            field.OpenComponent<SiteCollectionName>(17);
            field.AddComponentParameter(18, "Value", _model!.Name);
            field.AddComponentParameter(19, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _model!.Name = value));
            field.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<EditorWithLabelFor<string>>(21);
        builder.AddComponentParameter(22, "For", (Expression<Func<string>>)(() => _model!.OwnerLogin));
        builder.AddAttribute(23, "ChildContent", (RenderFragment)(field =>
        {
            // The owner dropdown shows each item's Text and stores its Value string as OwnerLogin.
            field.OpenComponent<DropdownKeyList<DropDownItem, string>>(24);
            field.AddComponentParameter(25, "DataSource", _owners);
            field.AddComponentParameter(26, "TextField", (Func<DropDownItem, string>)(x => x.Text));
            field.AddComponentParameter(27, "KeyField", (Func<DropDownItem, string>)(x => x.Value));
            field.AddComponentParameter(28, "SelectedKey", _model!.OwnerLogin);
            field.AddComponentParameter(29, "SelectedKeyChanged", EventCallback.Factory.Create<string>(this, value => _model!.OwnerLogin = value));
            field.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<EditorWithLabelFor<int?>>(31);
        builder.AddComponentParameter(32, "For", (Expression<Func<int?>>)(() => _model!.LocaleId));
        builder.AddAttribute(33, "ChildContent", (RenderFragment)(field =>
        {
            // The locale dropdown stores the integer Key of the chosen language.
            // OnInitializedAsync preselects the first language when the default model has no
            // locale.
            field.OpenComponent<DropdownKeyList<IntKeyValueUi, int?>>(34);
            field.AddComponentParameter(35, "DataSource", _langs);
            field.AddComponentParameter(36, "TextField", (Func<IntKeyValueUi, string>)(x => x.Value));
            field.AddComponentParameter(37, "KeyField", (Func<IntKeyValueUi, int?>)(x => x.Key));
            field.AddComponentParameter(38, "SelectedKey", _model!.LocaleId);
            field.AddComponentParameter(39, "SelectedKeyChanged", EventCallback.Factory.Create<int?>(this, value => _model!.LocaleId = value));
            field.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<EditorWithLabelFor<long?>>(41);
        builder.AddComponentParameter(42, "For", (Expression<Func<long?>>)(() => _model!.MaxSiteStorage));
        builder.AddAttribute(43, "ChildContent", (RenderFragment)(field =>
        {
            // Storage is a nullable long limited to the range 0 to long.MaxValue. In edit mode
            // OnSave narrows it to int, so only values up to int.MaxValue save successfully there.
            field.OpenComponent<NumberInput<long?>>(44);
            field.AddComponentParameter(45, "Min", (long?)0L);
            field.AddComponentParameter(46, "Max", (long?)long.MaxValue);
            field.AddComponentParameter(47, "Value", _model!.MaxSiteStorage);
            field.AddComponentParameter(48, "ValueChanged", EventCallback.Factory.Create<long?>(this, value => _model!.MaxSiteStorage = value));
            field.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<EditorWithLabelFor<int>>(50);
        builder.AddComponentParameter(51, "For", (Expression<Func<int>>)(() => _model!.WarningStorage));
        builder.AddAttribute(52, "ChildContent", (RenderFragment)(field =>
        {
            // In create mode the warning storage is edited through QuotaEditor with fixed
            // parameter values. In edit mode the same property uses a plain NumberInput instead.
            field.OpenComponent<QuotaEditor>(53);
            field.AddComponentParameter(54, "QuotaTypeId", 2);
            field.AddComponentParameter(55, "AvailableValue", -1);
            field.AddComponentParameter(56, "UnlimitedText", LocalizationHelper.Localize(this, "DontSend"));
            field.AddComponentParameter(57, "QuotaValue", _model!.WarningStorage);
            field.AddComponentParameter(58, "QuotaValueChanged", EventCallback.Factory.Create<int>(this, value => _model!.WarningStorage = value));
            field.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<EditorWithLabelFor<string>>(60);
        builder.AddComponentParameter(61, "For", (Expression<Func<string>>)(() => _model!.Title));
        builder.AddAttribute(62, "ChildContent", (RenderFragment)(field =>
        {
            field.OpenComponent<TextInput<string>>(63);
            field.AddComponentParameter(64, "Value", _model!.Title);
            field.AddComponentParameter(65, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _model!.Title = value));
            field.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenElement(67, "div");
        builder.AddAttribute(68, "class", "mt-2");

        // The button submits the EditForm, which calls OnSave only when the model passes
        // validation. The button needs Create access and shows loading while _isSaving is true.
        builder.OpenComponent<Button>(69);
        builder.AddComponentParameter(70, "Access", (AuthAccessType?)AuthAccessType.Create);
        builder.AddComponentParameter(71, "Type", ButtonType.Submit);
        builder.AddComponentParameter(72, "Style", ButtonStyle.Primary);
        builder.AddComponentParameter(73, "IconClass", "fas fa-check");
        builder.AddComponentParameter(74, "IsLoading", _isSaving);
        builder.AddAttribute(75, "ChildContent", (RenderFragment)(content => content.AddContent(76, LocalizationHelper.Localize(this, "AddSiteCollection"))));
        builder.CloseComponent();

        builder.AddMarkupContent(77, " ");

        // Cancel only navigates to the list URL built from PackageId and OrgItemId. Nothing is
        // saved, and values already typed into _model are discarded with the page.
        builder.OpenComponent<Button>(78);
        builder.AddComponentParameter(79, "Style", ButtonStyle.Secondary);
        builder.AddComponentParameter(80, "IconClass", "fas fa-times");
        builder.AddComponentParameter(81, "NavigateUrl", UrlInfo.BuildUrl(Control.SpaceExchangeServer_SharepointOnlineSitecollections, packageId: PackageId, orgItemId: OrgItemId));
        builder.AddAttribute(82, "ChildContent", (RenderFragment)(content => content.AddContent(83, LocalizationHelper.Localize(this, "Cancel"))));
        builder.CloseComponent();

        builder.CloseElement();
    }

    /// <summary>
    /// In edit mode, name, owner, locale and title are read-only displays. Only MaxSiteStorage and
    /// WarningStorage are inputs, which matches OnSave sending just those two values to
    /// UpdateQuotas.
    /// </summary>
    private void BuildEditFields(RenderTreeBuilder builder)
    {
        builder.OpenComponent<EditorWithLabelFor<string>>(88);
        builder.AddComponentParameter(89, "For", (Expression<Func<string>>)(() => _model!.Name));
        builder.AddAttribute(90, "ChildContent", (RenderFragment)(field =>
        {
            field.OpenComponent<FormControl>(91);
            field.AddAttribute(92, "ChildContent", (RenderFragment)(control =>
            {
                control.OpenComponent<LinkButton>(93);
                // The name row shows the site URL as both the link target and the link text, so a
                // null Url gives an empty link.
                control.AddComponentParameter(94, "Url", _model!.Url);
                control.AddAttribute(95, "ChildContent", (RenderFragment)(content => content.AddContent(96, _model!.Url)));
                control.CloseComponent();
            }));
            field.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<EditorWithLabelFor<string>>(98);
        builder.AddComponentParameter(99, "For", (Expression<Func<string>>)(() => _model!.OwnerLogin));
        builder.AddAttribute(100, "ChildContent", (RenderFragment)(field =>
        {
            field.OpenComponent<FormControl>(101);
            // The row is labelled from OwnerLogin through For, but it displays OwnerName.
            field.AddAttribute(102, "ChildContent", (RenderFragment)(content => content.AddContent(103, _model!.OwnerName)));
            field.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<EditorWithLabelFor<int?>>(105);
        builder.AddComponentParameter(106, "For", (Expression<Func<int?>>)(() => _model!.LocaleId));
        builder.AddAttribute(107, "ChildContent", (RenderFragment)(field =>
        {
            field.OpenComponent<FormControl>(108);
            field.AddAttribute(109, "ChildContent", (RenderFragment)(content =>
                content.AddContent(110, _model!.LocaleId > 0 ? new CultureInfo(_model.LocaleId.Value).DisplayName : "")));
            field.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<EditorWithLabelFor<long?>>(112);
        builder.AddComponentParameter(113, "For", (Expression<Func<long?>>)(() => _model!.MaxSiteStorage));
        builder.AddAttribute(114, "ChildContent", (RenderFragment)(field =>
        {
            field.OpenComponent<NumberInput<long?>>(115);
            field.AddComponentParameter(116, "Min", (long?)0L);
            field.AddComponentParameter(117, "Max", (long?)long.MaxValue);
            field.AddComponentParameter(118, "Value", _model!.MaxSiteStorage);
            field.AddComponentParameter(119, "ValueChanged", EventCallback.Factory.Create<long?>(this, value => _model!.MaxSiteStorage = value));
            field.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<EditorWithLabelFor<int>>(121);
        builder.AddComponentParameter(122, "For", (Expression<Func<int>>)(() => _model!.WarningStorage));
        builder.AddAttribute(123, "ChildContent", (RenderFragment)(field =>
        {
            // Warning storage is an int limited to the range 0 to int.MaxValue, so no narrowing is
            // needed when it is sent to UpdateQuotas.
            field.OpenComponent<NumberInput<int>>(124);
            field.AddComponentParameter(125, "Min", 0);
            field.AddComponentParameter(126, "Max", int.MaxValue);
            field.AddComponentParameter(127, "Value", _model!.WarningStorage);
            field.AddComponentParameter(128, "ValueChanged", EventCallback.Factory.Create<int>(this, value => _model!.WarningStorage = value));
            field.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<EditorWithLabelFor<string>>(130);
        builder.AddComponentParameter(131, "For", (Expression<Func<string>>)(() => _model!.Title));
        builder.AddAttribute(132, "ChildContent", (RenderFragment)(field =>
        {
            field.OpenComponent<FormControl>(133);
            field.AddAttribute(134, "ChildContent", (RenderFragment)(content => content.AddContent(135, _model!.Title)));
            field.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<EditorWithLabel>(137);
        builder.AddComponentParameter(138, "Label", LocalizationHelper.Localize(this, "SiteContents"));
        builder.AddAttribute(139, "ChildContent", (RenderFragment)(field =>
        {
            // The table receives a delegate rather than data, and calls the proxy with OrgItemId
            // and the site URL when it loads. Pager, panel, column picker and page size controls
            // are turned off because the list is shown as a single block.
            field.OpenComponent<SimpleTable<SharePointOnlineSiteConent>>(140);
            field.AddComponentParameter(141, "Data", (Func<Task<SharePointOnlineSiteConent[]>>)(() => SiteCollectionProxy.GetSiteContexts(OrgItemId, _model!.Url)));
            field.AddComponentParameter(142, "ShowPager", false);
            field.AddComponentParameter(143, "ShowInPanel", false);
            field.AddComponentParameter(144, "ShowColumnVisibility", false);
            field.AddComponentParameter(145, "ShowPageSize", false);
            field.AddAttribute(146, "Columns", (RenderFragment)(columns =>
            {
                columns.OpenComponent<SimpleColumn<SharePointOnlineSiteConent>>(147);
                columns.AddComponentParameter(148, "Field", (Expression<Func<SharePointOnlineSiteConent, object>>)(x => x.Name));
                columns.CloseComponent();

                columns.OpenComponent<SimpleColumn<SharePointOnlineSiteConent>>(150);
                columns.AddComponentParameter(151, "Field", (Expression<Func<SharePointOnlineSiteConent, object>>)(x => x.Type));
                columns.CloseComponent();

                columns.OpenComponent<SimpleColumn<SharePointOnlineSiteConent>>(153);
                columns.AddComponentParameter(154, "Field", (Expression<Func<SharePointOnlineSiteConent, object>>)(x => x.ItemCount));
                columns.CloseComponent();

                columns.OpenComponent<SimpleColumn<SharePointOnlineSiteConent>>(156);
                columns.AddComponentParameter(157, "Field", (Expression<Func<SharePointOnlineSiteConent, object>>)(x => x.Modified));
                columns.CloseComponent();

                // The last column, 20 wide, holds a permissions link per row. The link's URL is
                // built from that row's Guid Id.
                columns.OpenComponent<SimpleColumn<SharePointOnlineSiteConent>>(159);
                columns.AddComponentParameter(160, "Width", (int?)20);
                columns.AddAttribute(161, "ChildContent", (RenderFragment<SharePointOnlineSiteConent>)(row => cell =>
                {
                    cell.OpenComponent<LinkButton>(162);
                    cell.AddComponentParameter(163, "IconClass", "fas fa-tags");
                    cell.AddComponentParameter(164, "Title", LocalizationHelper.Localize(this, "Permissions"));
                    cell.AddComponentParameter(165, "Url", GetPermissionsUrl(row.Id));
                    cell.CloseComponent();
                }));
                columns.CloseComponent();
            }));
            field.CloseComponent();
        }));
        builder.CloseComponent();

        // The panel's save button needs Update access and submits the surrounding EditForm. Its
        // cancel button navigates to the list without a full page reload.
        builder.OpenComponent<SubmitButtonsPanel>(167);
        builder.AddComponentParameter(168, "SaveAccess", (AuthAccessType?)AuthAccessType.Update);
        builder.AddComponentParameter(169, "ShowSaveButton", true);
        builder.AddComponentParameter(170, "ShowCancelAndExitButton", true);
        builder.AddComponentParameter(171, "SaveButtonText", LocalizationHelper.Localize(this, "Update"));
        builder.AddComponentParameter(172, "IsSaveLoading", _isSaving);
        builder.AddComponentParameter(173, "OnCancelAndExitClick", EventCallback.Factory.Create(this, () =>
            navigationManager.NavigateTo(UrlInfo.BuildUrl(Control.SpaceExchangeServer_SharepointOnlineSitecollections, packageId: PackageId, orgItemId: OrgItemId), false)));
        builder.CloseComponent();
    }

    /// <summary>
    /// The JS spinner is disposed by await using when the try block ends, whether the loads succeed
    /// or throw. In create mode the three loads run one after another: owners, languages, then the
    /// default model. In edit mode one call loads the existing collection. Any exception is shown
    /// as a toast, and _isLoading is cleared in finally so the container spinner always goes away.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        try
        {
            await using var spinner = await JsHelper.ShowSpinner(JS);

            _isLoading = true;

            if (SiteCollectionId == 0)
            {
                _owners = await SiteCollectionProxy.GetOwnersDataSource(OrgItemId);

                _langs = await SiteCollectionProxy.GetSupportedLanguages(OrgItemId);

                _model = await SiteCollectionProxy.GetDefaultCollection(PackageId, OrgItemId);

                // A language is preselected only when the default model has none and at least one
                // language was returned. In that case the first entry's key is used, for example
                // the key of entry [0] when three languages come back.
                if (_model.LocaleId == null && _langs.Length > 0)
                {
                    _model.LocaleId = _langs.First().Key;
                }
            }
            else
            {
                _model = await SiteCollectionProxy.GetSiteCollection(OrgItemId, SiteCollectionId);
            }
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex);
        }
        finally
        {
            _isLoading = false;
        }
        await base.OnInitializedAsync();
    }

    /// <summary>
    /// _isSaving is set and StateHasChanged is called before the first await, so the busy button
    /// renders at once. Create sends the whole model, while update sends only the two quota values.
    /// On success the user sees a toast and goes back to the list. On failure the user sees an
    /// error toast and stays on the form with their values intact.
    /// </summary>
    private async Task OnSave()
    {
        try
        {
            _isSaving = true;

            StateHasChanged();

            await using var spinner = await JsHelper.ShowSpinner(JS);

            if (SiteCollectionId == 0)
            {
                await SiteCollectionProxy.CreateSiteCollection(OrgItemId, _model!);
            }
            else
            {
                // A null MaxSiteStorage becomes 0. A value such as 3,000,000,000 exceeds
                // int.MaxValue, so the checked cast throws OverflowException. The catch below then
                // shows an error toast, and UpdateQuotas is never called.
                int maxSiteStorage = checked((int)(_model!.MaxSiteStorage ?? 0));

                await SiteCollectionProxy.UpdateQuotas(OrgItemId, SiteCollectionId, maxSiteStorage, _model.WarningStorage);
            }

            await JsHelper.ToastSuccess(JS);

            // Passing false for forceLoad navigates within the app, without a full page reload.
            navigationManager.NavigateTo(UrlInfo.BuildUrl(Control.SpaceExchangeServer_SharepointOnlineSitecollections, packageId: PackageId, orgItemId: OrgItemId), false);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex);
        }
        finally
        {
            _isSaving = false;

            // The finally block re-renders after clearing _isSaving, so the buttons leave their
            // loading state whether the save succeeded or failed.
            StateHasChanged(); 
        }
    }

    /// <summary>
    /// The permissions URL carries the package and organization ids, plus two query values: the
    /// current SiteCollectionId and the row's Guid. Interpolation formats both, so the Guid appears
    /// in its default hyphenated text form.
    /// </summary>
    private string GetPermissionsUrl(Guid id)
    {
        return UrlInfo.BuildUrl(Control.SpaceExchangeServer_SharepointOnlineListPermissions, packageId: PackageId,
            orgItemId: OrgItemId, queryParams: new()
            {
                { QueryParam.SpaceExchangeServer_SharepointEditSitecollection_SiteCollectionId, $"{SiteCollectionId}" },
                { QueryParam.Id, $"{id}" }
            });
    }
}
