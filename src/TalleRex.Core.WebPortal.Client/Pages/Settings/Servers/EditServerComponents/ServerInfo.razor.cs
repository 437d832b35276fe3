/*
 * Shows a collapsible panel of one server's connection details: operating system, runtime,
 * formatted server version and .NET Core version. OnInitializedAsync fetches the details once for
 * ServerId and shows any error as a toast. BuildRenderTree gives the panel BuildBody as its body,
 * and BuildBody shows a spinner until a model is present.
 */
using System.Globalization;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers.Settings.Servers;
using TalleRex.Core.WebPortal.Dto.Settings.Servers;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.EditServerComponents;

public class ServerInfo : ComponentBase {
  /// <summary>
  /// True only while the fetch is awaited; the finally block clears it whether the call succeeds or
  /// throws.
  /// </summary>
  private bool _isLoading;
  /// <summary>
  /// Declared non-null, but it stays null if the fetch throws, which is why BuildBody checks for
  /// null as well as _isLoading.
  /// </summary>
  private ServerConnectionInfoEntryUi _model = null!;

  [Parameter]
  public required int ServerId { get; set; }

  [Inject]
  public required IServerInfoController ServerInfoController { get; set; }

  [Inject]
  private IJSRuntime JsRuntime { get; set; } = null!;

  protected override async Task OnInitializedAsync() {
    try {
      _isLoading = true;
      _model = await ServerInfoController.GetServerConnectionInfo(ServerId);
    }
    catch (Exception e) {
      await ErrorHelper.ToastError(JsRuntime, e);
    }
    finally {
      _isLoading = false;
    }

    await base.OnInitializedAsync();
  }

  protected override void BuildRenderTree(RenderTreeBuilder builder) {
    builder.OpenComponent<CollapsedPanel>(0);
    builder.AddAttribute(1, "Header", (RenderFragment)(header => header.AddContent(2, LocalizationHelper.Localize(this, "ServerInfo", null))));
    builder.AddAttribute(3, "Body", (RenderFragment)BuildBody);
    builder.CloseComponent();
  }

  private void BuildBody(RenderTreeBuilder builder) {
    if (_model == null || _isLoading) {
      builder.OpenComponent<Spinner>(4);
      builder.CloseComponent();
      return;
    }

    AddInfoRow(builder, 5, _model.OsName);
    AddInfoRow(builder, 6, _model.ClrName);
    // The localized "BRILALIN" text is a format string that receives the server version as its first
    // argument.
    AddInfoRow(builder, 7, string.Format(CultureInfo.InvariantCulture, LocalizationHelper.Localize(this, "BRILALIN", null), _model.ServerVersion));
    AddInfoRow(builder, 8, _model.NetCoreVersion);
  }

  /// <summary>
  /// Each row is wrapped in its own region, so the inner sequence numbers 0 to 3 can repeat across
  /// rows and only the outer sequence (5 to 8) has to differ per call.
  /// </summary>
  private static void AddInfoRow(RenderTreeBuilder builder, int sequence, object? value) {
    builder.OpenRegion(sequence);
    builder.OpenElement(0, "div");
    builder.AddAttribute(1, "class", "form-control form-label mt-1");
    builder.OpenElement(2, "span");
    builder.AddContent(3, value);
    builder.CloseElement();
    builder.CloseElement();
    builder.CloseRegion();
  }
}
