/*
 * Renders a collapsible panel with a label and a danger-styled button that removes the installed
 * license through ISystemController. A click sets the loading flag, shows a spinner for the
 * duration, calls DeleteLicense, tells the parent through OnLicenseUpdated and then shows a
 * success toast. Any exception in those steps is shown as an error toast instead, and the flag is
 * reset in every case.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;

using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Shared;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Shared.Licensing
{
  public class ClearLicense : ComponentBase
  {
    /// <summary>
    /// True only while ClearLicenseClick runs; it feeds the button's IsLoading so the button
    /// reflects a delete in progress.
    /// </summary>
    private bool _isClearingLicense;

    private async Task ClearLicenseClick()
    {
      _isClearingLicense = true;
      // The spinner is disposed asynchronously when the method exits, whether the delete succeeds
      // or throws.
      await using var spinner = await Js.ShowSpinner();
      try
      {
        await SystemController.DeleteLicense();

        // The parent is told only after DeleteLicense has returned, and it receives null rather
        // than a model; if its handler throws, the catch below shows the error toast even though
        // the license is already removed.
        if (OnLicenseUpdated.HasDelegate)
          await OnLicenseUpdated.InvokeAsync(null);

        await Js.ToastSuccess();
      }
      catch (Exception ex)
      {
        await Js.ToastError(ex, LocalizationHelper.Localize<ClearLicense>(this, "LicenseClearError"));
      }
      finally
      {
        _isClearingLicense = false;
      }
    }

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
      __builder.OpenComponent<CollapsedPanel>(0);
      __builder.AddAttribute(1, "Header", (RenderFragment)(header =>
        header.AddContent(2, LocalizationHelper.Localize<ClearLicense>(this, "ClearLicense"))));
      __builder.AddAttribute(3, "Body", (RenderFragment)(body =>
      {
        body.OpenComponent<FormGroup>(4);
        body.AddAttribute(5, "ChildContent", (RenderFragment)(label =>
          label.AddContent(6, LocalizationHelper.Localize<ClearLicense>(this, "ClearLicenseLabel"))));
        body.CloseComponent();
        body.AddMarkupContent(7, "\r\n    ");
        body.OpenComponent<Button>(8);
        body.AddComponentParameter(9, "Style", ButtonStyle.Danger);
        body.AddComponentParameter(10, "IconClass", "fas fa-trash-alt");
        body.AddComponentParameter(11, "OnClick", EventCallback.Factory.Create(this, ClearLicenseClick));
        // This is passed on every render; Blazor re-renders after the handler's first await and
        // again when it finishes, so the button shows loading during the delete and reverts
        // afterwards.
        body.AddComponentParameter(12, "IsLoading", _isClearingLicense);
        body.AddAttribute(13, "ChildContent", (RenderFragment)(caption =>
          caption.AddContent(14, LocalizationHelper.Localize<ClearLicense>(this, "DetachLicense"))));
        body.CloseComponent();
      }));
      __builder.CloseComponent();
    }

    /// <summary>
    ///   Injection of JS-Runtime
    /// </summary>
    [Inject]
    public IJSRuntime Js { get; set; }

    /// <summary>
    ///   Injection of <see cref="ISystemController" />
    /// </summary>
    [Inject]
    public ISystemController SystemController { get; set; }

    /// <summary>
    ///   The full <see cref="LicenseFileUi" /> model.
    /// </summary>
    [Parameter]
    public LicenseFileUi License { get; set; }

    /// <summary>
    ///   Called whenever some part of the license has been updated.
    /// </summary>
    [Parameter]
    public EventCallback<LicenseFileUi> OnLicenseUpdated { get; set; }
  }
}
