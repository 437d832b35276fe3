/*
 * Renders a settings page that lists RDS servers in a paged table and runs per-server actions
 * through IRdsController. The table fetches pages through GetRdsServersPaged and registers
 * GetStatusAsync as a per-row async function typed to RdsServerStatusUi; the status and action
 * columns render from values of that same type. Every action handler runs in the same order:
 * browser confirm, modal spinner, controller call, success toast, table reload, with any exception
 * shown as an error toast. The table and the info dialog are reached through component references
 * captured during rendering, which are null before the first render, so the helpers that use them
 * check for null first.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Rds.Collections.EditTabs.Components;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormControls;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Tooltip;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.Rds;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Rds;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
namespace TalleRex.Core.WebPortal.Client.Pages.Settings.RDSServers;

/// <summary>
/// The Authorize attribute requires an authorized user for this route; BuildRenderTree adds a
/// second check by wrapping the whole page in the Authorize component with Read access on
/// Control.RDSServers_Index.
/// </summary>
[Layout(typeof(MainLayout))]
[Route("/settings/rds-servers/index")]
[Microsoft.AspNetCore.Authorization.Authorize]
public class Index : ComponentBase
{
  /// <summary>
  /// Builds the icon class strings passed to the confirm dialogs and to the Add button.
  /// </summary>
  [Inject] private IconsService Icons { get; set; }
  /// <summary>
  /// Passed to every JsHelper and ErrorHelper call for confirms, spinners and toasts.
  /// </summary>
  [Inject] private IJSRuntime JS { get; set; }
  /// <summary>
  /// Source of the table's page data, the per-row status and every server action.
  /// </summary>
  [Inject] private IRdsController RdsController { get; set; }
  /// <summary>
  /// Assigned by the reference capture on the SimpleTable in BuildRenderTree; only Reload is
  /// needed, so the field is typed as ISimpleTable.
  /// </summary>
  private ISimpleTable _table;
  /// <summary>
  /// Assigned by the reference capture on ServerInfoModalDialog; a single dialog instance serves
  /// every row.
  /// </summary>
  private ServerInfoModalDialog _serverInfoModal;

  /// <summary>
  /// Called after each successful action so rows and their statuses are fetched again; it does
  /// nothing if the table reference has not been captured yet.
  /// </summary>
  private async Task RefreshTable()
  {
    if (_table != null)
      await _table.Reload(true);
  }

  /// <summary>
  /// Queries the live status of one server by its FqdName, ServerId and AzureServiceId; the table's
  /// async row function calls it once per row, and any exception goes back to that caller.
  /// </summary>
  private async Task<RdsServerStatusUi> GetStatusAsync(RdsServerUi server)
  {
    return await RdsController.GetRdsServerStatus(
      server.FqdName,
      server.ServerId,
      server.AzureServiceId
    );
  }

  /// <summary>
  /// Uses a case-insensitive prefix match, so "Online" and "online - busy" count as online and
  /// "Offline" does not; a null status or a null or blank Status text gives false. The result picks
  /// the badge colour and decides whether the info, restart, shutdown and certificate buttons
  /// appear.
  /// </summary>
  private static bool IsOnline(RdsServerStatusUi status)
  {
    return !string.IsNullOrWhiteSpace(status?.Status) && status.Status.StartsWith("Online",
      StringComparison.InvariantCultureIgnoreCase);
  }

  /// <summary>
  /// Any status that is not online maps to the danger class, including a null status and one with
  /// no text.
  /// </summary>
  private static string StatusClass(RdsServerStatusUi status)
  {
    if (!IsOnline(status))
      return "rsv-status--danger";
    return "rsv-status--success";
  }

  /// <summary>
  /// Produces tooltip text such as "&lt;localized kind&gt;: &lt;reason&gt;" only when FailureKind
  /// has a value; if FailureReason is null the text ends after the colon. A null return makes the
  /// status column render the badge without a tooltip.
  /// </summary>
  private static string StatusFailureText(RdsServerStatusUi status)
  {
    if (status?.FailureKind != null)
    {
      var kind = LocalizationHelper.Localize(status.FailureKind.Value);
      return $"{kind}: {status.FailureReason}";
    }

    return null;
  }

  /// <summary>
  /// Reached only from the info button, which is rendered only for online servers.
  /// </summary>
  private async Task OpenServerInfoModal(RdsServerUi server)
  {
    if (_serverInfoModal != null)
      await _serverInfoModal.OpenDialog(server);
  }

  /// <summary>
  /// The browser confirm must return true before anything runs; cancelling leaves the server and
  /// the table untouched.
  /// </summary>
  private async Task ConfirmRestartServer(RdsServerUi server)
  {
    var confirmed = await JsHelper.Confirm(JS, LocalizationHelper.Localize(this, "Message_ConfirmRestartServer"),
      Icons.Class(IconUi.ArrowClockwise, IconSize.Medium), false);

    if (confirmed)
    {
      try
      {
        // Because the spinner is declared with await using inside the try block, it is disposed
        // when that block exits, which happens before the catch runs, so the error toast never
        // appears beneath the spinner.
        await using var spinner = await JsHelper.ShowSpinner(JS, modal: true);
        // Restart needs the owning item's ItemId as well as the FqdName, ServerId and
        // AzureServiceId identifiers that the status lookup uses.
        await RdsController.RestartRdsServer(server.ItemId, server.FqdName, server.ServerId, server.AzureServiceId);
        await JsHelper.ToastSuccess(JS, LocalizationHelper.Localize(this, "Message_RestartServersSuccess"));
        // Reloading after the success toast re-runs the per-row status lookup, so the badge and
        // action buttons show the server's new state.
        await RefreshTable();
      }
      catch (Exception ex)
      {
        // ToastError receives the exception together with a localized fallback message for the
        // failed restart.
        await ErrorHelper.ToastError(JS, ex, LocalizationHelper.Localize(this, "Message_RestartServersFailed"));
      }
    }
  }

  /// <summary>
  /// Uses the same confirm, spinner, call, toast and reload order as restart; it differs only in
  /// the icon, the messages and the controller method.
  /// </summary>
  private async Task ConfirmShutdownServer(RdsServerUi server)
  {
    var confirmed = await JsHelper.Confirm(JS, LocalizationHelper.Localize(this, "Message_ConfirmShutdownServer"),
      Icons.Class(IconUi.Power, IconSize.Medium), false);

    if (confirmed)
    {
      try
      {
        await using var spinner = await JsHelper.ShowSpinner(JS, modal: true);
        await RdsController.ShutdownRdsServer(server.ItemId, server.FqdName, server.ServerId, server.AzureServiceId);
        await JsHelper.ToastSuccess(JS, LocalizationHelper.Localize(this, "Message_ShutdownServersSuccess"));
        await RefreshTable();
      }
      catch (Exception ex)
      {
        await ErrorHelper.ToastError(JS, ex, LocalizationHelper.Localize(this, "Message_ShutdownServersFailed"));
      }
    }
  }

  /// <summary>
  /// Unlike restart and shutdown, the certificate install passes the whole RdsServerUi row instead
  /// of separate identifiers.
  /// </summary>
  private async Task ConfirmInstallCertificate(RdsServerUi server)
  {
    var confirmed = await JsHelper.Confirm(JS, LocalizationHelper.Localize(this, "Message_ConfirmCertificateInstall"),
      Icons.Class(IconUi.Certificate, IconSize.Medium), false);

    if (confirmed)
    {
      try
      {
        await using var spinner = await JsHelper.ShowSpinner(JS, modal: true);
        await RdsController.InstallSessionHostsCertificate(server);
        await JsHelper.ToastSuccess(JS, LocalizationHelper.Localize(this, "Message_CertificateInstallSuccess"));
        await RefreshTable();
      }
      catch (Exception ex)
      {
        await ErrorHelper.ToastError(JS, ex, LocalizationHelper.Localize(this, "Message_CertificateInstallFailed"));
      }
    }
  }

  /// <summary>
  /// Detach is addressed by the row's Id, not by ServerId; its button is rendered on every row
  /// whatever the status or collection membership.
  /// </summary>
  private async Task ConfirmDetachRdsServer(int serverId)
  {
    var confirmed = await JsHelper.Confirm(JS, LocalizationHelper.Localize(this, "Message_ConfirmDetachRdsServer"),
      Icons.Class(IconUi.DashCircle, IconSize.Medium), false);

    if (confirmed)
    {
      try
      {
        await using var spinner = await JsHelper.ShowSpinner(JS, modal: true);
        await RdsController.DetachRdsServer(serverId);
        await JsHelper.ToastSuccess(JS, LocalizationHelper.Localize(this, "Message_DetachRdsServerSuccess"));
        await RefreshTable();
      }
      catch (Exception ex)
      {
        await ErrorHelper.ToastError(JS, ex, LocalizationHelper.Localize(this, "Message_DetachRdsServerFailed"));
      }
    }
  }

  /// <summary>
  /// Removal is offered only for rows with no RdsCollectionId, and its button carries GlobalAdmin
  /// access; it is also addressed by the row's Id.
  /// </summary>
  private async Task ConfirmRemoveRdsServer(int serverId)
  {
    var confirmed = await JsHelper.Confirm(JS, LocalizationHelper.Localize(this, "Message_ConfirmRemoveRdsServer"),
      Icons.Class(IconUi.Trash, IconSize.Medium), false);

    if (confirmed)
    {
      try
      {
        await using var spinner = await JsHelper.ShowSpinner(JS, modal: true);
        await RdsController.RemoveRdsServer(serverId);
        await JsHelper.ToastSuccess(JS, LocalizationHelper.Localize(this, "Message_RemoveRdsServerSuccess"));
        await RefreshTable();
      }
      catch (Exception ex)
      {
        await ErrorHelper.ToastError(JS, ex, LocalizationHelper.Localize(this, "Message_RemoveRdsServerFailed"));
      }
    }
  }

  /// <summary>
  /// Builds the edit page link from the row's Id; for example, Id 42 yields the
  /// RDSServers_Index_Edit URL with an Id query parameter of "42", formatted by UrlInfo.BuildUrl.
  /// </summary>
  private string GetEditPage(RdsServerUi server)
  {
    return UrlInfo.BuildUrl(Control.RDSServers_Index_Edit,
      queryParams: new QueryParams { { QueryParam.Id, server.Id.ToString() } });
  }

  /// <summary>
  /// The integer passed to each builder call is a sequence number that Blazor uses to diff renders;
  /// each one must stay a fixed literal unique to its position, so new elements need numbers not
  /// already used in this method or in StatusBadge.
  /// </summary>
  protected override void BuildRenderTree(RenderTreeBuilder __builder)
  {
    __builder.OpenComponent<Authorize>(0);
    __builder.AddComponentParameter(1, "Control", Control.RDSServers_Index);
    // Read access is enough to see the page; write actions set their own Access on the buttons
    // that trigger them.
    __builder.AddComponentParameter(2, "Access", (AuthAccessType?)AuthAccessType.Read);
    __builder.AddComponentParameter(3, "ChildContent", (RenderFragment<RoleAccessTypeUi>)((perm) => (__builder2) => {
      __builder2.OpenElement(4, "div");
      __builder2.AddAttribute(5, "class", "rds-settings-servers-page");
      __builder2.AddAttribute(6, "b-doc300lmnn");
      __builder2.OpenComponent<Panel>(7);
      __builder2.AddComponentParameter(8, "Title", TalleRex.Core.WebPortal.Shared.Consts.Control.RDSServers_Index.Title);
      __builder2.AddComponentParameter(9, "IconClass", TalleRex.Core.WebPortal.Client.Helpers.IconsHelper.Class(Control.RDSServers_Index.Icon));
      __builder2.AddAttribute(10, "ChildContent", (RenderFragment)((__builder3) => {
        // ShowInPanel is false because the table already sits inside the surrounding Panel.
        __builder3.OpenComponent<SimpleTable<RdsServerUi>>(11);
        __builder3.AddComponentParameter(12, "ShowInPanel", false);
        // Each page request copies the table's generic filter into a new
        // RdsServersTablePagedFilter with TableDataHelper.ToDto, calls GetRdsServersPaged with it,
        // and converts the result back into the table's paged data type.
        __builder3.AddComponentParameter(13, "PagedData", (Func<SimpleTablePagedFilter, Task<SimpleTablePagedData<RdsServerUi>>>)((filter) => TableDataHelper.ForSimpleTable<RdsServerUi>(RdsController.GetRdsServersPaged(TableDataHelper.ToDto<RdsServersTablePagedFilter>(filter, new RdsServersTablePagedFilter())))));
        // Rows start sorted by FqdName ascending until the user picks another sort.
        __builder3.AddComponentParameter(14, "DefaultOrderByAsc", (Expression<Func<RdsServerUi, object>>)(i => i.FqdName));
        // Registers one async row function that fetches a RdsServerStatusUi for each row through
        // GetStatusAsync; the function does not use the cancellation token it is given.
        __builder3.AddComponentParameter(15, "AsyncRows", new List<IAsyncRowFunc<RdsServerUi>> { new AsyncRowFunc<RdsServerUi, RdsServerStatusUi>((RdsServerUi row, CancellationToken ct) =>
        {
          return GetStatusAsync(row);
        }) });
        // The actions bar holds only the Add button, which links to the RDSServers_Index_Add page
        // instead of handling a click.
        __builder3.AddAttribute(16, "ActionsBar", (RenderFragment)((__builder4) => {
          __builder4.OpenElement(17, "div");
          __builder4.AddAttribute(18, "class", "action-bar-buttons");
          __builder4.AddAttribute(19, "b-doc300lmnn");
          __builder4.OpenElement(20, "div");
          __builder4.AddAttribute(21, "class", "action-bar-left");
          __builder4.AddAttribute(22, "b-doc300lmnn");
          __builder4.OpenComponent<Button>(23);
          __builder4.AddComponentParameter(24, "IconClass", Icons.Class(TalleRex.Core.WebPortal.Dto.Common.IconUi.PlusCircle, TalleRex.Core.WebPortal.Dto.Common.IconSize.Medium));
          __builder4.AddComponentParameter(25, "Style", (ButtonStyle)ButtonStyle.Primary);
          __builder4.AddComponentParameter(26, "NavigateUrl", UrlInfo.BuildUrl(Control.RDSServers_Index_Add));
          // Adding a server requires ReadWrite access, which is stricter than the page's Read
          // requirement.
          __builder4.AddComponentParameter(27, "Access", (AuthAccessType?)AuthAccessType.ReadWrite);
          __builder4.AddAttribute(28, "ChildContent", (RenderFragment)((__builder5) => {
            __builder5.AddContent(29, LocalizationHelper.Localize(this, "Button_Add"));
          }));
          __builder4.CloseComponent();
          __builder4.CloseElement();
          __builder4.CloseElement();
        }));
        // Only the name column sets Sortable; the name, IP, organization and description columns
        // set Searchable, with For naming the row property each one binds to.
        __builder3.AddAttribute(30, "Columns", (RenderFragment)((__builder4) => {
          __builder4.OpenComponent<SimpleColumn<RdsServerUi>>(31);
          __builder4.AddComponentParameter(32, "Title", TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize(this, "NameCoulumn"));
          __builder4.AddComponentParameter(33, "Sortable", true);
          __builder4.AddComponentParameter(34, "Searchable", true);
          __builder4.AddComponentParameter(35, "For", (Expression<Func<RdsServerUi, object>>)(x => x.FqdName));
          // The name cell links to the edit page built from the row's Id while showing the
          // FqdName.
          __builder4.AddAttribute(36, "ChildContent", (RenderFragment<RdsServerUi>)((rds) => (__builder5) => {
            __builder5.OpenComponent<LinkButton>(37);
            __builder5.AddComponentParameter(38, "Url", GetEditPage(rds));
            __builder5.AddAttribute(39, "ChildContent", (RenderFragment)((__builder6) => {
              __builder6.AddContent(40, rds.FqdName);
            }));
            __builder5.CloseComponent();
          }));
          __builder4.CloseComponent();
          __builder4.AddMarkupContent(41, "\r\n                    ");
          __builder4.OpenComponent<SimpleColumn<RdsServerUi>>(42);
          __builder4.AddComponentParameter(43, "Title", TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize(this, "IpColumn"));
          __builder4.AddComponentParameter(44, "Searchable", true);
          __builder4.AddComponentParameter(45, "For", (Expression<Func<RdsServerUi, object>>)(x => x.Address));
          __builder4.AddAttribute(46, "ChildContent", (RenderFragment<RdsServerUi>)((rds) => (__builder5) => {
            __builder5.AddContent(47, rds.Address);
          }));
          __builder4.CloseComponent();
          __builder4.AddMarkupContent(48, "\r\n                    ");
          __builder4.OpenComponent<SimpleColumn<RdsServerUi>>(49);
          __builder4.AddComponentParameter(50, "Title", TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize(this, "OrgColumn"));
          __builder4.AddComponentParameter(51, "Searchable", true);
          __builder4.AddComponentParameter(52, "For", (Expression<Func<RdsServerUi, object>>)(x => x.ItemName));
          __builder4.AddAttribute(53, "ChildContent", (RenderFragment<RdsServerUi>)((rds) => (__builder5) => {
            __builder5.AddContent(54, rds.ItemName);
          }));
          __builder4.CloseComponent();
          __builder4.AddMarkupContent(55, "\r\n                    ");
          __builder4.OpenComponent<SimpleColumn<RdsServerUi>>(56);
          __builder4.AddComponentParameter(57, "Title", TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize(this, "DescriptionColumn"));
          __builder4.AddComponentParameter(58, "Searchable", true);
          __builder4.AddComponentParameter(59, "For", (Expression<Func<RdsServerUi, object>>)(x => x.Description));
          __builder4.AddAttribute(60, "ChildContent", (RenderFragment<RdsServerUi>)((rds) => (__builder5) => {
            __builder5.AddContent(61, rds.Description);
          }));
          __builder4.CloseComponent();
          __builder4.AddMarkupContent(62, "\r\n                    ");
          // The status column sets no For, Sortable or Searchable, so it is display only; its
          // content renders inside a SimpleAsyncArea typed to the row status.
          __builder4.OpenComponent<SimpleColumn<RdsServerUi>>(63);
          __builder4.AddComponentParameter(64, "Title", TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize(this, "StatusColumn"));
          __builder4.AddAttribute(65, "ChildContent", (RenderFragment<RdsServerUi>)((context) => (__builder5) => {
            __builder5.OpenComponent<SimpleAsyncArea<RdsServerStatusUi>>(66);
            __builder5.AddAttribute(67, "ChildContent", (RenderFragment<RdsServerStatusUi>)((status) => (__builder6) => {
              // A failure description, when present, wraps the badge in a tooltip; otherwise the
              // bare badge is rendered.
              var failureTitle = StatusFailureText(status);
              if (failureTitle != null)
              {
                __builder6.OpenComponent<Tooltip>(68);
                __builder6.AddComponentParameter(69, "Title", failureTitle);
                __builder6.AddAttribute(70, "ChildContent", (RenderFragment)((__builder7) => {
                  __builder7.AddContent(71, StatusBadge(status));
                }));
                __builder6.CloseComponent();
              }
              else
              {
                __builder6.AddContent(72, StatusBadge(status));
              }
            }));
            __builder5.CloseComponent();
          }));
          __builder4.CloseComponent();
          __builder4.AddMarkupContent(73, "\r\n                    ");
          __builder4.OpenComponent<SimpleColumn<RdsServerUi>>(74);
          __builder4.AddComponentParameter(75, "Title", TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize(this, "Column_Actions"));
          // The actions column is right aligned with a fixed 300 pixel width.
          __builder4.AddComponentParameter(76, "Align", (ColumnAlign?)ColumnAlign.Right);
          __builder4.AddComponentParameter(77, "Width", (int?)300);
          __builder4.AddComponentParameter(78, "WidthUnit", (SizeUnit)SizeUnit.Px);
          __builder4.AddAttribute(79, "ChildContent", (RenderFragment<RdsServerUi>)((rds) => (__builder5) => {
            __builder5.OpenElement(80, "div");
            __builder5.AddAttribute(81, "class", "rsv-icon-group");
            __builder5.AddAttribute(82, "b-doc300lmnn");
            __builder5.OpenComponent<SimpleAsyncArea<RdsServerStatusUi>>(83);
            __builder5.AddAttribute(84, "ChildContent", (RenderFragment<RdsServerStatusUi>)((status) => (__builder6) => {
              // The info, restart, shutdown and certificate buttons exist only while the status
              // reports online; for any other status this area renders nothing.
              if (IsOnline(status))
              {
                __builder6.OpenElement(85, "span");
                __builder6.AddAttribute(86, "class", "rsv-icon-slot");
                __builder6.AddAttribute(87, "b-doc300lmnn");
                __builder6.OpenComponent<IconButton>(88);
                __builder6.AddComponentParameter(89, "Icon", new IconUi?(IconUi.InfoCircle));
                __builder6.AddComponentParameter(90, "Class", "rsv-row-info");
                // Creating the callback with this as the receiver makes the page re-render after
                // the handler completes.
                __builder6.AddComponentParameter(91, "OnClick", EventCallback.Factory.Create(this, (async () => {
                await OpenServerInfoModal(rds);
              })));
                __builder6.AddComponentParameter(92, "Title", TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize(this, "Label_ViewInfo"));
                __builder6.CloseComponent();
                __builder6.CloseElement();
                __builder6.AddMarkupContent(93, "\r\n                                        ");
                __builder6.OpenElement(94, "span");
                __builder6.AddAttribute(95, "class", "rsv-icon-slot");
                __builder6.AddAttribute(96, "b-doc300lmnn");
                __builder6.OpenComponent<IconButton>(97);
                __builder6.AddComponentParameter(98, "Icon", new IconUi?(IconUi.ArrowClockwise));
                __builder6.AddComponentParameter(99, "Class", "rsv-row-restart");
                __builder6.AddComponentParameter(100, "OnClick", EventCallback.Factory.Create(this, (async () => {
                await ConfirmRestartServer(rds);
              })));
                __builder6.AddComponentParameter(101, "Title", TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize(this, "Label_Restart"));
                __builder6.CloseComponent();
                __builder6.CloseElement();
                __builder6.AddMarkupContent(102, "\r\n                                        ");
                __builder6.OpenElement(103, "span");
                __builder6.AddAttribute(104, "class", "rsv-icon-slot");
                __builder6.AddAttribute(105, "b-doc300lmnn");
                __builder6.OpenComponent<IconButton>(106);
                __builder6.AddComponentParameter(107, "Icon", new IconUi?(IconUi.Power));
                __builder6.AddComponentParameter(108, "Class", "rsv-row-shutdown");
                __builder6.AddComponentParameter(109, "OnClick", EventCallback.Factory.Create(this, (async () => {
                await ConfirmShutdownServer(rds);
              })));
                __builder6.AddComponentParameter(110, "Title", TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize(this, "Label_ShutDown"));
                __builder6.CloseComponent();
                __builder6.CloseElement();
                __builder6.AddMarkupContent(111, "\r\n                                        ");
                __builder6.OpenElement(112, "span");
                __builder6.AddAttribute(113, "class", "rsv-icon-slot");
                __builder6.AddAttribute(114, "b-doc300lmnn");
                __builder6.OpenComponent<IconButton>(115);
                __builder6.AddComponentParameter(116, "Icon", new IconUi?(IconUi.Certificate));
                __builder6.AddComponentParameter(117, "Class", "rsv-row-certificate");
                __builder6.AddComponentParameter(118, "OnClick", EventCallback.Factory.Create(this, (async () => {
                await ConfirmInstallCertificate(rds);
              })));
                __builder6.AddComponentParameter(119, "Title", TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize(this, "Label_Certificate"));
                __builder6.CloseComponent();
                __builder6.CloseElement();
              }
            }));
            // The async area closes here, so the delete and detach buttons below are rendered
            // whatever the server's status.
            __builder5.CloseComponent();
            // Delete is shown only for servers that belong to no RDS collection.
            if (!rds.RdsCollectionId.HasValue)
            {    
            __builder5.OpenElement(120, "span");
            __builder5.AddAttribute(121, "class", "rsv-icon-slot");
            __builder5.AddAttribute(122, "b-doc300lmnn");
            __builder5.OpenComponent<IconButton>(123);
            __builder5.AddComponentParameter(124, "Icon", new IconUi?(IconUi.Trash));
            __builder5.AddComponentParameter(125, "Class", "rsv-row-delete");
            // The delete button requires GlobalAdmin access, stricter than the Add button's
            // ReadWrite access.
            __builder5.AddComponentParameter(126, "Access", (AuthAccessType?)AuthAccessType.GlobalAdmin);
            __builder5.AddComponentParameter(127, "OnClick", EventCallback.Factory.Create(this, (async () => {
              await ConfirmRemoveRdsServer(rds.Id);
            })));
            __builder5.AddComponentParameter(128, "Title", TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize(this, "Label_Delete"));
            __builder5.CloseComponent();
            __builder5.CloseElement();
            }    
            // Detach has no condition and appears on every row.
            __builder5.OpenElement(129, "span");
            __builder5.AddAttribute(130, "class", "rsv-icon-slot");
            __builder5.AddAttribute(131, "b-doc300lmnn");
            __builder5.OpenComponent<IconButton>(132);
            __builder5.AddComponentParameter(133, "Icon", new IconUi?(IconUi.DashCircle));
            __builder5.AddComponentParameter(134, "Class", "rsv-row-detach");
            __builder5.AddComponentParameter(135, "OnClick", EventCallback.Factory.Create(this, (async () => {
              await ConfirmDetachRdsServer(rds.Id);
            })));
            __builder5.AddComponentParameter(136, "Title", TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize(this, "Label_DetachServer"));
            __builder5.CloseComponent();
            __builder5.CloseElement();
            __builder5.CloseElement();
          }));
          __builder4.CloseComponent();
        }));
        // Stores the rendered table so RefreshTable can call Reload on it after an action.
        __builder3.AddComponentReferenceCapture(137, (obj) => {
          _table = (TalleRex.Core.WebPortal.Components.SimpleTable.SimpleTable<RdsServerUi>)(object)obj;
        });
        __builder3.CloseComponent();
      }));
      __builder2.CloseComponent();
      __builder2.AddMarkupContent(138, "\r\n        ");
      // The dialog sits outside the Panel and is opened from a row's info button through
      // OpenServerInfoModal.
      __builder2.OpenComponent<ServerInfoModalDialog>(139);
      __builder2.AddComponentReferenceCapture(140, (obj) => {
        _serverInfoModal = (TalleRex.Core.WebPortal.Client.Pages.Organizations.Rds.Collections.EditTabs.Components.ServerInfoModalDialog)(object)obj;
      });
      __builder2.CloseComponent();
      __builder2.CloseElement();
    }));
    __builder.CloseComponent();
  }

  /// <summary>
  /// Renders the badge span with class "rsv-status rsv-status--success" for online statuses and
  /// "rsv-status rsv-status--danger" otherwise. It shows the raw Status text, or the localized
  /// Label_Unavailable text when the status is null or its text is blank. Its sequence numbers 141
  /// to 144 are kept apart from those used in BuildRenderTree.
  /// </summary>
  private RenderFragment StatusBadge(RdsServerStatusUi status)
  {
    return (__builder2) => {
      __builder2.OpenElement(141, "span");
      __builder2.AddAttribute(142, "class", "rsv-status " + StatusClass(status));
      __builder2.AddAttribute(143, "b-doc300lmnn");
      __builder2.AddContent(144, string.IsNullOrWhiteSpace(status?.Status) ? LocalizationHelper.Localize(this, "Label_Unavailable") : status.Status);
      __builder2.CloseElement();
    };
  }
}
