/*
 * Blazor page for the general settings of an RDS server. It loads the server model by Identity and
 * the list of virtual servers, then starts a separate fetch of live server details that fills in
 * after the first render. The render tree wraps a form in EditRDSServer and passes it the model
 * and the submit callback. The three editors write straight into _model through their ValueChanged
 * callbacks, and submitting sends that model through BackgroundActions. The details section shows
 * a spinner until the fetch ends, then rows built by InfoRow, and _disposed stops toasts and
 * re-renders once the page is gone.
 */
using System;
using System.Linq;
using System.Text.Encodings.Web;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers.Organizations.Rds;
using TalleRex.Core.WebPortal.Controllers.Settings.Servers;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Rds;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.RDSServers.Edit;

/// <summary>
/// The route has no parameter, so the server being edited is known only through the inherited
/// Identity.
/// </summary>
[Authorize]
[Layout(typeof(EditServerLayout))]
[Route("/settings/rds-servers/general")]
public class General : EditBase, IDisposable
{
    /// <summary>
    /// Stays null when Identity has no value, and in that case LoadServerInfoAsync skips the
    /// details fetch.
    /// </summary>
    private RdsServerUi _model;
    /// <summary>
    /// Starts as an empty array, so the Any() check in BuildServerEditor can run before the list
    /// arrives.
    /// </summary>
    private DropdownSelectorItem<int?>[] _virtualServers = [];

    /// <summary>
    /// Null while the fetch is running and also after it fails, so the loading flag is needed to
    /// tell these two cases apart.
    /// </summary>
    private RdsServerInfoUi _serverInfo;
    /// <summary>
    /// Only the first network adapter is kept and shown; it is null when the server reports none.
    /// </summary>
    private RdsNetworkAdapterInfoUi _adapter;

    /// <summary>
    /// Starts true so the first render shows a spinner in the details section, and every path
    /// through LoadServerInfoAsync sets it back to false.
    /// </summary>
    private bool _isServerInfoLoading = true;
    /// <summary>
    /// Set by Dispose and checked after each await in LoadServerInfoAsync, which may finish after
    /// the page has been left.
    /// </summary>
    private bool _disposed;

    [Inject]
    protected IServerController ServerController { get; set; }
    [Inject]
    protected IRdsController RdsController { get; set; }
    [Inject] private IconsService Icon { get; set; }


    /// <summary>
    /// The model must be loaded before LoadServerInfoAsync starts, because that method reads
    /// FqdName and ServerId from it.
    /// </summary>
    protected override async Task InitializeAsync()
    {
        if (Identity.HasValue)
        {
            _model = await RdsController.GetRdsSrever(Identity.Value);
        }

        var servers = await ServerController.GetVirtualServersList();
        _virtualServers = servers
            .Select(x => new DropdownSelectorItem<int?>(x.ServerId, x.ServerName))
            .ToArray();

        await base.InitializeAsync();
        // Not awaited, so initialization finishes without waiting for the slower details call;
        // that task re-renders the page itself when it completes.
        _ = LoadServerInfoAsync();
    }

    /// <summary>
    /// Fetches live details for the loaded server by its FQDN and server id, keeps the first
    /// adapter, and turns off the loading flag whether the call succeeds, fails, or has no model to
    /// use.
    /// </summary>
    private async Task LoadServerInfoAsync()
    {
        if (_model == null)
        {
            _isServerInfoLoading = false;
            return;
        }

        try
        {
            _serverInfo = await RdsController.GetRdsServerInfo(
                orgItemId: null,
                serverName: _model.FqdName,
                serverId: _model.ServerId,
                azureServiceId: null);
            
            _adapter = _serverInfo.NetworkAdapters.FirstOrDefault();
        }
        catch (Exception ex)
        {
            // A failure is shown as a toast only while the page is still alive.
            if (!_disposed)
            {
                await ErrorHelper.ToastError(Js, ex);
            }
        }
        finally
        {
            // This runs on every path, so the spinner never stays up after a failure.
            _isServerInfoLoading = false;
            if (!_disposed)
            {
                // InvokeAsync brings the re-render onto the renderer's context, and it is needed
                // because this call is not tied to a lifecycle event that would re-render on its
                // own.
                await InvokeAsync(StateHasChanged);
            }
        }
    }

    /// <summary>
    /// Only raises the flag; the running details fetch is not cancelled, its results are just not
    /// shown.
    /// </summary>
    public void Dispose()
    {
        _disposed = true;
    }

    /// <summary>
    /// Bound to OnValidSubmit, so it runs only after form validation passes; RunActionAsync gets
    /// localized start, success and error texts, and anything it throws is shown as a toast.
    /// </summary>
    private async Task SubmitAsync()
    {
        try
        {
            await BackgroundActions.RunActionAsync(
                action: async () => await Controller.UpdateRdsServer(_model),
                initMessage: LocalizationHelper.Localize<General>(this, "Init.General"),
                successMessage: LocalizationHelper.Localize<General>(this, "Success.General"),
                errorMessagePrefix: LocalizationHelper.Localize<General>(this, "Error.General")
            );
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
    }

    /// <summary>
    /// A blank volume name falls back to the localized local-disk label. For example, VolumeName
    /// "Data" with DeviceId "D:" gives "Data (D:)".
    /// </summary>
    private string GetDriveName(RdsServerDriveInfoUi disk)
    {
        return $"{(string.IsNullOrWhiteSpace(disk.VolumeName) ? LocalizationHelper.Localize<General>(this, "Label_LocalDisk") : disk.VolumeName)} ({disk.DeviceId})";
    }

    /// <summary>
    /// Sequence numbers are fixed literals so the renderer's diff can match the same frames between
    /// renders.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<EditRDSServer<RdsServerUi>>(0);
        builder.AddComponentParameter(2, "CurrentTab", EditTabs.General);
        builder.AddComponentParameter(3, "Model", _model);
        builder.AddComponentParameter(4, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SubmitAsync));
        builder.AddComponentParameter(5, "ShowSaveButton", true);
        builder.AddComponentParameter(6, "ShowCancelAndExitButton", true);
        // The form body is handed to EditRDSServer as a fragment, so it is rebuilt each time the
        // wrapper renders.
        builder.AddComponentParameter(8, "ChildContent", (RenderFragment)BuildContent);
        builder.CloseComponent();
    }

    private void BuildContent(RenderTreeBuilder builder)
    {
        // While the inherited loading state is on, a spinner takes the place of the whole form.
        if (IsLoading)
        {
            builder.OpenComponent<Spinner>(10);
            builder.CloseComponent();
            return;
        }

        builder.OpenElement(11, "div");
        builder.AddAttribute(12, "class", "rds-general");

        builder.OpenElement(13, "section");
        builder.AddAttribute(14, "class", "rds-general-section");
        builder.OpenElement(15, "h3");
        builder.AddAttribute(16, "class", "rds-general-section-title");
        builder.AddContent(17, LocalizationHelper.Localize<General>(this, "General"));
        builder.CloseElement();

        builder.OpenElement(18, "div");
        builder.AddAttribute(19, "class", "rds-general-fields");

        builder.OpenComponent<EditorWithLabelFor<string>>(20);
        // Each For expression names the _model property that its labelled wrapper belongs to.
        builder.AddComponentParameter(21, "For", (System.Linq.Expressions.Expression<Func<string>>)(() => _model.FqdName));
        builder.AddComponentParameter(22, "ChildContent", (RenderFragment)BuildFqdnEditor);
        builder.CloseComponent();

        builder.OpenComponent<EditorWithLabelFor<int?>>(23);
        builder.AddComponentParameter(24, "For", (System.Linq.Expressions.Expression<Func<int?>>)(() => _model.ServerId));
        builder.AddComponentParameter(25, "ChildContent", (RenderFragment)BuildServerEditor);
        builder.CloseComponent();

        builder.OpenComponent<EditorWithLabelFor<string>>(26);
        builder.AddComponentParameter(27, "For", (System.Linq.Expressions.Expression<Func<string>>)(() => _model.Description));
        builder.AddComponentParameter(28, "ChildContent", (RenderFragment)BuildDescriptionEditor);
        builder.CloseComponent();

        builder.CloseElement();
        builder.CloseElement();

        // The details section appears while the fetch runs or after it succeeds. It is left out
        // completely after a failure or when there is no model.
        if (_isServerInfoLoading || _serverInfo != null)
        {
            BuildServerInfo(builder);
        }

        builder.CloseElement();
    }

    private void BuildFqdnEditor(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TrailingIconWrapper>(30);
        builder.AddComponentParameter(31, "IconClass", Icon.Class(IconUi.Server, IconSize.Medium));
        builder.AddComponentParameter(32, "ChildContent", (RenderFragment)(inner =>
        {
            inner.OpenComponent<TextInput<string>>(33);
            inner.AddComponentParameter(34, "Value", _model.FqdName);
            // The callback is created with this page as receiver, so each edit writes into _model
            // and then re-renders the page.
            inner.AddComponentParameter(35, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _model.FqdName = value));
            inner.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void BuildServerEditor(RenderTreeBuilder builder)
    {
        builder.OpenComponent<DropdownSelector<int?>>(40);
        builder.AddComponentParameter(41, "Class", "styled-as-input");
        builder.AddComponentParameter(42, "Items", _virtualServers);
        builder.AddComponentParameter(43, "DefaultLabel", LocalizationHelper.Localize<General>(this, "Label_Servers"));
        builder.AddComponentParameter(44, "AllowClear", true);
        // The dropdown is disabled when there are no virtual servers to choose from.
        builder.AddComponentParameter(45, "Disabled", !_virtualServers.Any());
        builder.AddComponentParameter(46, "SelectedValue", _model.ServerId);
        builder.AddComponentParameter(47, "SelectedValueChanged", EventCallback.Factory.Create<int?>(this, value => _model.ServerId = value));
        builder.CloseComponent();
    }

    private void BuildDescriptionEditor(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TextAreaInput>(50);
        builder.AddComponentParameter(51, "Value", _model.Description);
        builder.AddComponentParameter(52, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _model.Description = value));
        builder.CloseComponent();
    }

    private void BuildServerInfo(RenderTreeBuilder builder)
    {
        builder.OpenElement(60, "section");
        builder.AddAttribute(61, "class", "rds-general-section");
        builder.OpenElement(62, "h3");
        builder.AddAttribute(63, "class", "rds-general-section-title");
        builder.AddContent(64, LocalizationHelper.Localize<General>(this, "ServerInfo"));
        builder.CloseElement();

        // Given the check in BuildContent, a null here means the fetch is still running.
        if (_serverInfo == null)
        {
            builder.OpenComponent<Spinner>(65);
            builder.AddComponentParameter(66, "DisplayLabel", true);
            builder.CloseComponent();
        }
        else
        {
            builder.OpenElement(67, "div");
            builder.AddAttribute(68, "class", "rds-general-info");

            builder.OpenElement(69, "div");
            builder.AddAttribute(70, "class", "rds-general-subsection");
            builder.OpenElement(71, "h4");
            builder.AddAttribute(72, "class", "rds-general-subsection-title");
            builder.AddContent(73, LocalizationHelper.Localize<General>(this, "General"));
            builder.CloseElement();
            builder.OpenElement(74, "div");
            builder.AddAttribute(75, "class", "rds-info-list");
            // The Status and Processor labels first look up a key in this page's resources and
            // then pass it to the RdsServerInfoUi localization. The other rows use property names
            // directly. For example, 4 cores at 2400 gives "4x2400 MHz".
            builder.AddContent(76, InfoRow((LocalizationHelper.Localize<RdsServerInfoUi>(_serverInfo, LocalizationHelper.Localize<General>(this, "Label_Status")), _serverInfo.Status ?? "")));
            builder.AddContent(77, InfoRow((LocalizationHelper.Localize<RdsServerInfoUi>(_serverInfo, LocalizationHelper.Localize<General>(this, "Label_Processor")), $"{_serverInfo.NumberOfCores}x{_serverInfo.MaxClockSpeed} MHz")));
            builder.AddContent(78, InfoRow((LocalizationHelper.Localize<RdsServerInfoUi>(_serverInfo, "LoadPercentage"), $"{_serverInfo.LoadPercentage}%")));
            // Memory values use one decimal place, so 1536 shows as "1536.0 MB".
            builder.AddContent(79, InfoRow((LocalizationHelper.Localize<RdsServerInfoUi>(_serverInfo, "MemoryAllocatedMb"), $"{_serverInfo.MemoryAllocatedMb:0.0} MB")));
            builder.AddContent(80, InfoRow((LocalizationHelper.Localize<RdsServerInfoUi>(_serverInfo, "FreeMemoryMb"), $"{_serverInfo.FreeMemoryMb:0.0} MB")));
            builder.AddContent(81, InfoRow((LocalizationHelper.Localize<RdsServerInfoUi>(_serverInfo, "UsedMemoryMb"), $"{_serverInfo.UsedMemoryMb:0.0} MB")));
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(82, "div");
            builder.AddAttribute(83, "class", "rds-general-subsection");
            builder.OpenElement(84, "h4");
            builder.AddAttribute(85, "class", "rds-general-subsection-title");
            builder.AddContent(86, LocalizationHelper.Localize<General>(this, "DiskDrives"));
            builder.CloseElement();
            builder.OpenElement(87, "div");
            builder.AddAttribute(88, "class", "rds-info-list");
            // One row is added per drive. Sharing sequence 89 works because each InfoRow fragment
            // is added as its own content.
            foreach (var drive in _serverInfo.Drives)
            {
                // For example, a drive named "Data (D:)" with 10240 free of 51200 MB shows "10240
                // MB", then the localized "free of" text, then "51200 MB".
                builder.AddContent(89, InfoRow((GetDriveName(drive), $"{drive.FreeSpaceMb} MB {LocalizationHelper.Localize<General>(this, "Label_FreeOf")} {drive.SizeMb} MB")));
            }
            builder.CloseElement();
            builder.CloseElement();

            // The network subsection is left out when the server reported no adapter.
            if (_adapter != null)
            {
                builder.OpenElement(90, "div");
                builder.AddAttribute(91, "class", "rds-general-subsection");
                builder.OpenElement(92, "h4");
                builder.AddAttribute(93, "class", "rds-general-subsection-title");
                builder.AddContent(94, LocalizationHelper.Localize<General>(this, "NetworkAdapters"));
                builder.CloseElement();
                builder.OpenElement(95, "div");
                builder.AddAttribute(96, "class", "rds-info-list");
                builder.AddContent(97, InfoRow((LocalizationHelper.Localize<RdsNetworkAdapterInfoUi>(_adapter, "Description"), _adapter.Description)));
                builder.AddContent(98, InfoRow((LocalizationHelper.Localize<RdsNetworkAdapterInfoUi>(_adapter, "IpAddress"), _adapter.IpAddress)));
                builder.AddContent(99, InfoRow((LocalizationHelper.Localize<RdsNetworkAdapterInfoUi>(_adapter, "SubnetMask"), _adapter.SubnetMask)));
                builder.AddContent(100, InfoRow((LocalizationHelper.Localize<RdsNetworkAdapterInfoUi>(_adapter, "DefaultGateway"), _adapter.DefaultGateway)));
                builder.AddContent(101, InfoRow((LocalizationHelper.Localize<RdsNetworkAdapterInfoUi>(_adapter, "Dns"), _adapter.Dns)));
                builder.AddContent(102, InfoRow((LocalizationHelper.Localize<RdsNetworkAdapterInfoUi>(_adapter, "MacAddress"), _adapter.MacAddress)));
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.CloseElement();
        }

        builder.CloseElement();
    }

    /// <summary>
    /// A curried fragment that takes a label and value pair and returns the markup for one row. Its
    /// sequence numbers 110–117 count only within that fragment, so they do not clash with the
    /// numbers of the page that adds it.
    /// </summary>
    private RenderFragment<(string Label, string Value)> InfoRow => item => builder =>
    {
        builder.OpenElement(110, "div");
        builder.AddAttribute(111, "class", "rds-info-row");
        builder.OpenElement(112, "span");
        builder.AddAttribute(113, "class", "rds-info-row-label");
        builder.AddContent(114, item.Label);
        builder.CloseElement();
        builder.OpenElement(115, "span");
        builder.AddAttribute(116, "class", "rds-info-row-value");
        // A null value renders as empty text, because adapter fields are passed in without a
        // fallback.
        builder.AddContent(117, item.Value ?? string.Empty);
        builder.CloseElement();
        builder.CloseElement();
    };
}
