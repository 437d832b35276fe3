/*
 * Renders a collapsible panel of a server's services, grouped by resource group. Each group has an
 * Add button, and each service is a button that opens its edit page. OnInitializedAsync loads the
 * groups once for ServerId and shows any error as a toast; until the list is present the panel
 * body stays empty, with no spinner. Navigation targets carry ServerId, plus the group id when
 * adding or the service id when editing.
 */
using System.Globalization;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers.Settings.Servers;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Settings.Servers;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.EditServerComponents;

public class ServerServices : ComponentBase {
  /// <summary>
  /// Null until the load succeeds, and still null after a failed load, so BuildBody renders nothing
  /// in both cases.
  /// </summary>
  private List<ServerGroupServicesEntryUi>? _groups;

  [Parameter]
  public required int ServerId { get; set; }

  [Inject]
  public required IJSRuntime Js { get; set; }

  [Inject]
  public required IServiceController ServiceController { get; set; }

  [Inject]
  public required NavigationManager NavigationManager { get; set; }

  protected override async Task OnInitializedAsync() {
    try {
      _groups = await ServiceController.GetServerGroupServices(ServerId);
    }
    catch (Exception e) {
      await ErrorHelper.ToastError(Js, e);
    }

    await base.OnInitializedAsync();
  }

  private void NavigateToAddService(int groupId) {
    string url = UrlInfo.BuildUrl(Control.Servers_AddService, queryParams: new QueryParams {
      { QueryParam.Id, ServerId.ToString(CultureInfo.InvariantCulture) },
      { QueryParam.GroupId, groupId.ToString(CultureInfo.InvariantCulture) }
    });

    NavigationManager.NavigateTo(url, false, false);
  }

  private void NavigateToEditService(int serviceId) {
    string url = UrlInfo.BuildUrl(Control.Servers_EditService, queryParams: new QueryParams {
      { QueryParam.ServiceId, serviceId.ToString(CultureInfo.InvariantCulture) },
      { QueryParam.Id, ServerId.ToString(CultureInfo.InvariantCulture) }
    });

    NavigationManager.NavigateTo(url, false, false);
  }

  protected override void BuildRenderTree(RenderTreeBuilder builder) {
    builder.OpenComponent<CollapsedPanel>(0);
    builder.AddAttribute(1, "Header", (RenderFragment)(header => header.AddContent(2, LocalizationHelper.Localize(this, "Services", null))));
    builder.AddAttribute(3, "Body", (RenderFragment)BuildBody);
    builder.CloseComponent();
  }

  private void BuildBody(RenderTreeBuilder builder) {
    if (_groups == null) {
      return;
    }

    // Groups are sorted by their localized names using the default culture-sensitive string
    // comparer, so the order follows the display language; a null GroupName is passed to
    // localization as an empty string, both here and in the label.
    foreach (ServerGroupServicesEntryUi group in _groups.OrderBy(g => LocalizationHelper.Localize(typeof(ResourceGroupNames), g.GroupName ?? string.Empty, null))) {
      // The same sequence numbers repeat on every pass of the loop; with no keys set, Blazor
      // matches these repeated siblings in order when it diffs.
      builder.OpenElement(0, "div");
      builder.AddAttribute(1, "class", "form-control service-row p-2 mt-1 d-flex justify-content-between");
      builder.OpenElement(2, "label");
      builder.AddAttribute(3, "class", "form-label");
      builder.AddContent(4, LocalizationHelper.Localize(typeof(ResourceGroupNames), group.GroupName ?? "", null));
      builder.CloseElement();
      builder.OpenComponent<LinkButton>(5);
      builder.AddComponentParameter(6, "Class", "color-info-500");
      builder.AddComponentParameter(7, "IconClass", IconsHelper.Class(IconUi.Plus));
      builder.AddComponentParameter(8, "Title", LocalizationHelper.Localize(this, "Add", null));
      // The lambda captures this pass's group, because a C# foreach variable is fresh on each
      // iteration, so each Add button navigates with its own GroupId.
      builder.AddComponentParameter(9, "OnClick", EventCallback.Factory.Create(this, () => NavigateToAddService(group.GroupId)));
      builder.CloseComponent();
      builder.CloseElement();

      // Services are id-to-name pairs shown in the enumeration order of group.Services; unlike the
      // groups, they are not sorted here.
      foreach (KeyValuePair<int, string> service in group.Services) {
        builder.OpenComponent<LinkButton>(10);
        builder.AddComponentParameter(11, "Class", "d-flex");
        // The captured service is likewise per iteration, so each button opens the edit page for
        // its own Key.
        builder.AddComponentParameter(12, "OnClick", EventCallback.Factory.Create(this, () => NavigateToEditService(service.Key)));
        builder.AddAttribute(13, "ChildContent", (RenderFragment)(content => {
          content.OpenElement(14, "div");
          content.AddAttribute(15, "class", "form-control form-label service-row mt-1 ml-6 p-2");
          content.AddContent(16, service.Value);
          content.CloseElement();
        }));
        builder.CloseComponent();
      }
    }
  }
}
