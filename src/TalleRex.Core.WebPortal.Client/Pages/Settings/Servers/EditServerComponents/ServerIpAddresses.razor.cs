/*
 * Renders a collapsible panel that lists the IP addresses assigned to one server, with an Add
 * button and an edit link for each address. BuildBody passes SimpleTable the GetIpAddresses
 * function rather than rows, so the table fetches the Server-pool addresses for ServerId itself.
 * The add and edit targets both carry a return URL from GetReturnLink that points back to this
 * server's edit page.
 */
using System.Globalization;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Settings.Servers;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.EditServerComponents;

public class ServerIpAddresses : ComponentBase {
  [Parameter]
  public required int ServerId { get; set; }

  [Inject]
  public required IJSRuntime Js { get; set; }

  [Inject]
  public required IServerController ServerController { get; set; }

  [Inject]
  public required CommonJS CommonJs { get; set; }

  [Inject]
  public required NavigationManager NavigationManager { get; set; }

  private async Task<IPAddressInfoUi[]> GetIpAddresses() {
    return await ServerController.GetIPAddresses(IPAddressPoolUi.Server, ServerId);
  }

  /// <summary>
  /// Navigates client-side to the add page (no forced reload, new history entry), carrying only the
  /// return link.
  /// </summary>
  private void NavigateToAddIpAddress() {
    string url = UrlInfo.BuildUrl(Control.IPAddresses_Add, queryParams: new QueryParams {
      { QueryParam.IPAddresses_ReturnUrl, GetReturnLink() }
    });
    NavigationManager.NavigateTo(url, false, false);
  }

  /// <summary>
  /// Returns an href instead of navigating, so each address cell is a plain link; the address id
  /// travels in IPAddresses_Addresses next to the return link.
  /// </summary>
  private string GetEditIpAddressLink(int ipAddressId) {
    return UrlInfo.BuildUrl(Control.IPAddresses_Edit, queryParams: new QueryParams {
      { QueryParam.IPAddresses_Addresses, ipAddressId.ToString(CultureInfo.InvariantCulture) },
      { QueryParam.IPAddresses_ReturnUrl, GetReturnLink() }
    });
  }

  /// <summary>
  /// Percent-encodes the whole edit-server URL so that, nested as one query value, its own ?, &amp;
  /// and = characters do not split the outer query; for ServerId 42 this is the Servers_EditServer
  /// URL with Id=42, encoded as a single value.
  /// </summary>
  private string GetReturnLink() {
    return Uri.EscapeDataString(UrlInfo.BuildUrl(Control.Servers_EditServer, queryParams: new QueryParams {
      { QueryParam.Id, ServerId.ToString(CultureInfo.InvariantCulture) }
    }));
  }

  protected override void BuildRenderTree(RenderTreeBuilder builder) {
    builder.OpenComponent<CollapsedPanel>(0);
    builder.AddAttribute(1, "Header", (RenderFragment)(header => header.AddContent(2, LocalizationHelper.Localize(this, "IpAddresses", null))));
    builder.AddAttribute(3, "Body", (RenderFragment)BuildBody);
    builder.CloseComponent();
  }

  private void BuildBody(RenderTreeBuilder builder) {
    builder.OpenComponent<SimpleTable<IPAddressInfoUi>>(4);
    builder.AddComponentParameter(5, "ShowInPanel", false);
    builder.AddComponentParameter(6, "IconClass", IconsHelper.Class(Control.UserCustomers_Index.Icon));
    builder.AddComponentParameter(7, "DefaultPageSize", (SimpleTablePageSize?)SimpleTablePageSize.Size10);
    // The table is given the loader, not the rows, so this component keeps no copy of the
    // addresses.
    builder.AddComponentParameter(8, "Data", new Func<Task<IPAddressInfoUi[]>>(GetIpAddresses));
    builder.AddAttribute(9, "ActionsBar", (RenderFragment)BuildActionsBar);
    builder.AddAttribute(10, "Columns", (RenderFragment)BuildColumns);
    builder.CloseComponent();
  }

  private void BuildActionsBar(RenderTreeBuilder builder) {
    builder.OpenComponent<Button>(0);
    builder.AddComponentParameter(1, "IconClass", IconsHelper.Class(IconUi.Plus));
    builder.AddComponentParameter(2, "Style", ButtonStyle.Primary);
    builder.AddComponentParameter(3, "OnClick", EventCallback.Factory.Create(this, NavigateToAddIpAddress));
    builder.AddAttribute(4, "ChildContent", (RenderFragment)(content => content.AddContent(5, LocalizationHelper.Localize(this, "Add", null))));
    builder.CloseComponent();
  }

  private void BuildColumns(RenderTreeBuilder builder) {
    builder.OpenComponent<SimpleColumn<IPAddressInfoUi>>(0);
    // The only column with custom ChildContent: it still sorts by ExternalIP but renders the
    // address as a link to that entry's edit page, built from context.AddressId.
    builder.AddComponentParameter(1, "Field", (Expression<Func<IPAddressInfoUi, object>>)(x => x.ExternalIP));
    builder.AddComponentParameter(2, "Sortable", true);
    builder.AddComponentParameter(3, "Title", LocalizationHelper.Localize(this, "IpAddress", null));
    builder.AddComponentParameter(4, "ChildContent", (RenderFragment<IPAddressInfoUi>)(context => link => {
      link.OpenElement(5, "a");
      link.AddAttribute(6, "href", GetEditIpAddressLink(context.AddressId));
      link.AddContent(7, context.ExternalIP);
      link.CloseElement();
    }));
    builder.CloseComponent();

    // The remaining columns show their field value as plain text; sequence numbers 8 to 10 only
    // need to be unique at this level because AddColumn wraps each column in its own region.
    AddColumn(builder, 8, LocalizationHelper.Localize(this, "NatAddress", null), x => x.InternalIP);
    AddColumn(builder, 9, LocalizationHelper.Localize(this, "DefaultGateway", null), x => x.DefaultGateway);
    AddColumn(builder, 10, LocalizationHelper.Localize(this, "Comments", null), x => x.Comments);
  }

  private static void AddColumn(RenderTreeBuilder builder, int sequence, string title, Expression<Func<IPAddressInfoUi, object>> field) {
    builder.OpenRegion(sequence);
    builder.OpenComponent<SimpleColumn<IPAddressInfoUi>>(0);
    builder.AddComponentParameter(1, "Title", title);
    builder.AddComponentParameter(2, "Field", field);
    builder.AddComponentParameter(3, "Sortable", true);
    builder.CloseComponent();
    builder.CloseRegion();
  }
}
