/*
 * Lets the user pick a license file and upload its bytes through ISystemController, inside a
 * collapsible panel. InputFileExt reports the chosen bytes through FileDataChanged into _file, and
 * the upload button sends them. On success a toast is shown and OnLicenseUploaded is raised; on
 * failure an error toast is shown. Either way the loading flag drops and the stored bytes are
 * cleared, so each upload needs a fresh file selection.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;

using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Shared;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Shared.Licensing
{
  public class UploadLicense : ComponentBase
  {
    /// <summary>
    /// Bytes of the selected file, set by the InputFileExt callback and reset to null after every
    /// click.
    /// </summary>
    private byte[] _file;
    private bool _isUploadingLicense;

    private async Task UploadLicenseClick()
    {
      _isUploadingLicense = true;
      await using var spinner = await Js.ShowSpinner();
      try
      {
        // With no file chosen, the click shows and removes the spinner but calls nothing and shows
        // no toast.
        if (_file is not null)
        {
          await SystemController.UploadLicense(_file);
          // The success toast comes before the parent callback, so if that callback throws, the
          // user sees both a success and an error toast.
          await Js.ToastSuccess(LocalizationHelper.Localize<UploadLicense>(this, "LicenseUploadSuccess"));
          await OnLicenseUploaded.InvokeAsync();
        }
      }
      catch (Exception ex)
      {
        await Js.ToastError(ex, LocalizationHelper.Localize<UploadLicense>(this, "LicenseUploadError"));
      }
      finally
      {
        _isUploadingLicense = false;
        _file = null;
      }
    }

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
      __builder.OpenComponent<CollapsedPanel>(0);
      __builder.AddAttribute(1, "Header", (RenderFragment)(header =>
        header.AddContent(2, LocalizationHelper.Localize<UploadLicense>(this, "UploadLicense"))));
      __builder.AddAttribute(3, "Body", (RenderFragment)(body =>
      {
        body.OpenComponent<FormGroup>(4);
        body.AddAttribute(5, "ChildContent", (RenderFragment)(label =>
          label.AddContent(6, LocalizationHelper.Localize<UploadLicense>(this, "UploadLicenseLabel"))));
        body.CloseComponent();
        body.AddMarkupContent(7, "\r\n        ");
        body.OpenComponent<FormGroup>(8);
        body.AddAttribute(9, "ChildContent", (RenderFragment)(input =>
        {
          input.OpenComponent<InputFileExt>(10);
          // Feeding _file back as FileData keeps the input in step with the component, including
          // the null set after a click.
          input.AddComponentParameter(11, "FileData", _file);
          input.AddComponentParameter(12, "FileDataChanged", EventCallback.Factory.Create<byte[]>(this, value => _file = value));
          input.CloseComponent();
        }));
        body.CloseComponent();
        body.AddMarkupContent(13, "\r\n        ");
        body.OpenComponent<Button>(14);
        body.AddComponentParameter(15, "Style", ButtonStyle.Primary);
        body.AddComponentParameter(16, "IconClass", "fas fa-upload");
        body.AddComponentParameter(17, "OnClick", EventCallback.Factory.Create(this, UploadLicenseClick));
        // Blazor re-renders after the handler's first await and again on completion, so this flag
        // shows loading during the upload.
        body.AddComponentParameter(18, "IsLoading", _isUploadingLicense);
        body.AddAttribute(19, "ChildContent", (RenderFragment)(caption =>
          caption.AddContent(20, LocalizationHelper.Localize<UploadLicense>(this, "Upload"))));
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
    ///   Called whenever a new license has been uploaded.
    /// </summary>
    [Parameter]
    public EventCallback OnLicenseUploaded { get; set; }
  }
}
