/*
 * Blazor page that adds an IP address entry, edits one address, or edits several addresses at
 * once, depending on the query string. On initialization it parses the "addresses" value, then
 * either loads the existing model or builds a new one from serverId and poolId, and only then
 * loads the server list. Rendering is built by hand: a spinner shows while the model is null, then
 * a form whose fields depend on the edit mode and the chosen pool. Submitting calls the controller
 * method that matches the mode, shows a success toast and navigates to returnUrl, but only if that
 * URL resolves under the app's base URI.
 */
using System.Globalization;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Settings.IpAddresses;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using EditForm = TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.IpAddresses;

[Route("/settings/ip-addresses/add")]
[Route("/settings/ip-addresses/edit")]
[Authorize]
[Layout(typeof(MainLayout))]
public class Edit : ComponentBase
{
    /// <summary>
    /// Stays null until BindIpAddress finishes, and also when the controller returns no address;
    /// RenderContent shows a spinner in either case.
    /// </summary>
    private IpAddressEditModel _model;
    /// <summary>
    /// The entry with key "0" comes first, followed by the servers; the field stays null if loading
    /// the servers failed.
    /// </summary>
    private Select2Item[] _serverItems;
    /// <summary>
    /// Holds the first id from the addresses list; it is null in add mode.
    /// </summary>
    private int? _id;
    /// <summary>
    /// True when the addresses list has more than one id. This disables the AddressFrom and
    /// InternalIp inputs and sends saves through UpdateIPAddresses.
    /// </summary>
    private bool _isMultipleEdit;
    private bool _isEdit;

    [Inject] public IJSRuntime Js { get; set; }

    [Inject] public NavigationManager NavigationManager { get; set; }
    [Inject] public IIpAddressesController IpAddressesController { get; set; }

    /// <summary>
    /// Comma-separated ids, for example "7,9". The model is loaded from 7 only, and the whole
    /// string is passed on when saving.
    /// </summary>
    [Parameter, SupplyParameterFromQuery(Name = "addresses")]
    public string AddressesIds { get; set; }

    [Parameter, SupplyParameterFromQuery(Name = "serverId")]
    public int? ServerId { get; set; }

    /// <summary>
    /// When adding, this value is cast to IpAddressPoolFilter; if it is absent, 1 is used.
    /// </summary>
    [Parameter, SupplyParameterFromQuery(Name = "poolId")]
    public int? PoolId { get; set; }

    [Parameter, SupplyParameterFromQuery(Name = "returnUrl")]
    public string ReturnUrl { get; set; }

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        // BindIpAddress has no try/catch, so a parse or load failure propagates out of
        // initialization before the servers are requested.
        await BindIpAddress();
        await GetServers();
    }

    private async Task BindIpAddress()
    {
        if (!string.IsNullOrEmpty(AddressesIds))
        {
            // Only the first item is parsed. For ",5" that item is empty, so int.Parse throws a
            // FormatException.
            var splitted = AddressesIds.Split(',');

            if (splitted.Length > 1)
            {
                _isMultipleEdit = true;
            }

            _id = int.Parse(splitted[0], CultureInfo.InvariantCulture);
        }

        _isEdit = _id.HasValue;

        // A new model gets ServerId 0 when no serverId is given, which matches the "not assigned"
        // item in the server list.
        _model = _isEdit
            ? await IpAddressesController.GetIPAddress(_id.Value)
            : new IpAddressEditModel
            {
                ServerId = ServerId ?? default,
                Pool = (IpAddressPoolFilter)(PoolId ?? 1),
            };

        // RedirectBack navigates only when ReturnUrl passes the local check.
        if (_model == null)
            RedirectBack();
    }

    private async Task GetServers()
    {
        try
        {
            // The key "0" is prepended so that a ServerId of 0 displays as not assigned.
            IEnumerable<Select2Item> serverItems = [new Select2Item("0", LocalizationHelper.Localize<Edit>(this, "ServerNotAssigned"))];
            var servers = await IpAddressesController.GetServersList();
            // Union drops any items that compare equal; server keys become strings so they match
            // the Select2Item key format.
            _serverItems = serverItems.Union(servers.Select(x =>
            {
                return new Select2Item($"{x.Key}", x.Value);
            })).ToArray();
        }
        catch (Exception ex)
        {
            // On failure the error appears as a toast and _serverItems stays null.
            await ErrorHelper.ToastError(Js, ex);
        }
    }

    private async Task Save()
    {
        try
        {
            // Any exception from add or update is toasted instead of thrown, and the success toast
            // and redirect are then skipped.
            await SaveIpAddress();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
    }

    private async Task SaveIpAddress()
    {
        if (_model != null)
        {
            if (_isEdit)
            {
                if (_isMultipleEdit)
                {
                    // All listed ids receive the values edited on the model loaded from the first
                    // id.
                    await IpAddressesController.UpdateIPAddresses(AddressesIds, _model);
                }
                else
                {
                    await IpAddressesController.UpdateIPAddress(_id.Value, _model);
                }
            }
            else
            {
                await IpAddressesController.AddIpAddress(_model);
            }

            await JsHelper.ToastSuccess(Js);

            RedirectBack();
        }
    }

    private void RedirectBack()
    {
        if (!string.IsNullOrEmpty(ReturnUrl) && IsLocalUrl(ReturnUrl))
        {
            NavigationManager.NavigateTo(ReturnUrl);
        }
    }

    private bool IsLocalUrl(string url)
    {
        var baseUri = new Uri(NavigationManager.BaseUri);
        return Uri.TryCreate(baseUri, url, out var target)
            && target.AbsoluteUri.StartsWith(baseUri.AbsoluteUri, StringComparison.OrdinalIgnoreCase);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageContainerExt>(0);
        // The page container checks View access against the IPAddresses_Index control, while the
        // Edit or Add control is chosen by mode.
        builder.AddComponentParameter(1, "Control", _isEdit ? Control.IPAddresses_Edit : Control.IPAddresses_Add);
        builder.AddComponentParameter(2, "ContainerClass", "");
        builder.AddComponentParameter(3, "AccessControl", Control.IPAddresses_Index);
        builder.AddComponentParameter(4, "Access", (AuthAccessType?)AuthAccessType.View);
        builder.AddComponentParameter(5, "ChildContent", (RenderFragment)RenderContent);
        builder.CloseComponent();
    }

    private void RenderContent(RenderTreeBuilder builder)
    {
        if (_model == null)
        {
            builder.OpenComponent<Spinner>(0);
            builder.CloseComponent();
            return;
        }

        builder.OpenComponent<EditForm>(1);
        builder.AddComponentParameter(2, "Model", _model);
        // Save runs only after form validation succeeds.
        builder.AddComponentParameter(3, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, Save));
        builder.AddComponentParameter(4, "ChildContent", (RenderFragment<EditContext>)RenderForm);
        builder.CloseComponent();
    }

    private RenderFragment RenderForm(EditContext context) => builder =>
    {
        // Changing the pool re-renders the form, which shows or hides the subnet mask and gateway
        // fields further down.
        RenderEditor(builder, () => _model.Pool, poolBuilder =>
        {
            poolBuilder.OpenComponent<DropdownEnum<IpAddressPoolFilter>>(0);
            poolBuilder.AddComponentParameter(1, "Value", _model.Pool);
            poolBuilder.AddComponentParameter(2, "ValueChanged", EventCallback.Factory.Create<IpAddressPoolFilter?>(this, value => _model.Pool = value));
            poolBuilder.CloseComponent();
        });

        RenderEditor(builder, () => _model.ServerId, serverBuilder =>
        {
            serverBuilder.OpenComponent<Select2<Select2Item, int>>(0);
            serverBuilder.AddComponentParameter(1, "Items", _serverItems);
            // Clearing is disabled, so the selection always holds a server id or 0.
            serverBuilder.AddComponentParameter(2, "AllowClear", false);
            serverBuilder.AddComponentParameter(3, "SelectedValue", _model.ServerId);
            serverBuilder.AddComponentParameter(4, "SelectedValueChanged", EventCallback.Factory.Create<int>(this, value => _model.ServerId = value));
            serverBuilder.CloseComponent();
        });

        // In add mode the "mb-0" class is applied. In edit mode an empty string is passed, which
        // explicitly sets no class.
        RenderEditor(builder, () => _model.AddressFrom,
            RenderTextInput(_model.AddressFrom, value => _model.AddressFrom = value, _isMultipleEdit),
            _isEdit ? string.Empty : "mb-0");

        // AddressTo appears only in add mode.
        if (!_isEdit)
        {
            RenderEditor(builder, () => _model.AddressTo,
                RenderTextInput(_model.AddressTo, value => _model.AddressTo = value));
        }

        RenderEditor(builder, () => _model.InternalIp,
            RenderTextInput(_model.InternalIp, value => _model.InternalIp = value, _isMultipleEdit));

        // Subnet mask and default gateway apply only to the two VPS pools.
        if (_model.Pool is IpAddressPoolFilter.VpsExternalNetwork or IpAddressPoolFilter.VpsManagementNetwork)
        {
            RenderEditor(builder, () => _model.SubnetMask,
                RenderTextInput(_model.SubnetMask, value => _model.SubnetMask = value));
            RenderEditor(builder, () => _model.DefaultGateway,
                RenderTextInput(_model.DefaultGateway, value => _model.DefaultGateway = value));
        }

        RenderEditor(builder, () => _model.Comments, commentsBuilder =>
        {
            commentsBuilder.OpenComponent<TextAreaInput>(0);
            commentsBuilder.AddComponentParameter(1, "Value", _model.Comments);
            commentsBuilder.AddComponentParameter(2, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _model.Comments = value));
            commentsBuilder.CloseComponent();
        });

        // Sequence numbers 10–24 keep the buttons distinct from the editors, which all start at 0
        // inside RenderEditor.
        builder.OpenComponent<Button>(10);
        builder.AddComponentParameter(11, "Style", ButtonStyle.Primary);
        builder.AddComponentParameter(12, "Type", ButtonType.Submit);
        builder.AddComponentParameter(13, "IconClass", _isEdit ? "fas fa-sync-alt" : "fas fa-plus");
        // The submit button requires Edit access in edit mode and Add access when adding.
        builder.AddComponentParameter(14, "Access", (AuthAccessType?)(_isEdit ? AuthAccessType.Edit : AuthAccessType.Add));
        builder.AddComponentParameter(15, "ChildContent", (RenderFragment)(content =>
            content.AddContent(0, LocalizationHelper.Localize<Edit>(this, _isEdit ? "Update" : "Add"))));
        builder.CloseComponent();

        builder.OpenComponent<Button>(20);
        builder.AddComponentParameter(21, "Style", ButtonStyle.Default);
        builder.AddComponentParameter(22, "IconClass", "fas fa-times");
        // Cancel uses the same local-URL check as a successful save.
        builder.AddComponentParameter(23, "OnClick", EventCallback.Factory.Create(this, RedirectBack));
        builder.AddComponentParameter(24, "ChildContent", (RenderFragment)(content =>
            content.AddContent(0, LocalizationHelper.Localize<Edit>(this, "Cancel"))));
        builder.CloseComponent();
    };

    /// <summary>
    /// The field expression lets EditorWithLabelFor bind its label to the model member. Class is
    /// set only when cssClass is non-null, so the default null leaves the component's own default
    /// in place.
    /// </summary>
    private void RenderEditor<TValue>(RenderTreeBuilder builder, Expression<Func<TValue>> field, RenderFragment editor, string cssClass = null)
    {
        builder.OpenComponent<EditorWithLabelFor<TValue>>(0);
        builder.AddComponentParameter(1, "For", field);
        if (cssClass != null)
        {
            builder.AddComponentParameter(2, "Class", cssClass);
        }
        builder.AddComponentParameter(3, "ChildContent", editor);
        builder.CloseComponent();
    }

    /// <summary>
    /// The value is captured when the fragment is created, and setValue writes user input back to
    /// the model. When disabled is null, the Disabled parameter is never set.
    /// </summary>
    private RenderFragment RenderTextInput(string value, Action<string> setValue, bool? disabled = null) => builder =>
    {
        builder.OpenComponent<TextInput<string>>(0);
        if (disabled.HasValue)
        {
            builder.AddComponentParameter(1, "Disabled", disabled.Value);
        }
        builder.AddComponentParameter(2, "Value", value);
        builder.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
        builder.CloseComponent();
    };
}
