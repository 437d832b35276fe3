using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;

namespace TalleRex.Core.WebPortal.Components.FormControls.ImageUpload;

/// <summary>
/// Displays an image and allows the user to replace it by selecting a new file,
/// taking a photo with the device camera, or capturing a still from a webcam.
/// </summary>
public partial class ImageUpload : ComponentBase, IAsyncDisposable
{
    #region Constants

    /// <summary>
    /// The thumbnail is limited to this many pixels on each side, for both file uploads and webcam
    /// captures.
    /// </summary>
    private const int MAX_THUMBNAILPHOTO_SIZE = 48;

    #endregion

    #region Injected Properties

    /// <summary>
    /// Gets or sets the <see cref="IJSRuntime"/> used for toast and confirmation dialogs.
    /// </summary>
    [Inject]
    public IJSRuntime JsRuntime { get; set; }

    /// <summary>
    /// Gets or sets the <see cref="IStringLocalizer{ImageUpload}"/> for UI labels.
    /// </summary>
    [Inject]
    private IStringLocalizer<ImageUpload> Loc { get; set; }

    /// <summary>
    /// Gets or sets the <see cref="IInnerJS{ImageUpload}"/> for invoking the upload picker and camera helpers.
    /// </summary>
    [Inject]
    private IInnerJS<ImageUpload> Js { get; set; }

    #endregion

    #region Properties and Fields - Public

    /// <summary>
    /// Gets or sets the current image metadata. When set, the component displays the image
    /// from its <see cref="ImageUploadModel.ImageBase64"/> content.
    /// </summary>
    [Parameter]
    public ImageUploadModel Image { get; set; }

    /// <summary>
    /// Gets or sets the callback invoked when the image is replaced by a new file selection.
    /// </summary>
    [Parameter]
    public EventCallback<ImageUploadModel> ImageChanged { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether file selection is disabled.
    /// </summary>
    [Parameter]
    public bool Disabled { get; set; }

    /// <summary>
    /// Gets or sets the accepted file types. Defaults to images only.
    /// </summary>
    [Parameter]
    public string Accept { get; set; } = "image/*";

    /// <summary>
    /// Gets or sets the target maximum dimension (in pixels) used to resolve the uploaded image and the
    /// webcam capture. When <c>null</c> (the default), an uploaded image is left at its original resolution.
    /// </summary>
    [Parameter]
    public int? MaxUploadDimension { get; set; }

    /// <summary>
    /// Gets or sets the <c>capture</c> attribute for mobile camera access. Defaults to <c>environment</c>.
    /// </summary>
    [Parameter]
    public string Capture { get; set; } = "environment";

    #endregion

    #region Properties and Fields - Non-Public

    /// <summary>
    /// Random ids keep several instances on one page from clicking each other's inputs or video.
    /// </summary>
    private readonly string _uploadInputId = $"image_upload_{Guid.NewGuid():N}";
    private readonly string _cameraInputId = $"camera_upload_{Guid.NewGuid():N}";
    private readonly string _webcamVideoId = $"webcam_{Guid.NewGuid():N}";

    private InputFile FileInput { get; set; }

    private InputFile CameraInput { get; set; }

    private string FileUrl { get; set; }

    /// <summary>
    /// These scripts run in the browser as a plain onclick attribute, so the hidden input's file
    /// dialog opens within the click itself, with no server round trip.
    /// </summary>
    private string _uploadClickScript => $"document.getElementById('{_uploadInputId}').click()";
    private string _cameraClickScript => $"document.getElementById('{_cameraInputId}').click()";

    private bool showImageModal { get; set; }
    private bool _showPicker;
    private bool _showWebcamModal;
    private bool _platformInitialized;
    private bool _pendingWebcamStart;
    private bool _isUploading;

    #endregion

    #region ImageDisplayMethods

    /// <summary>
    /// Opens the inline dropdown with Camera and Device choices.
    /// </summary>
    private void OpenPicker()
    {
        _showPicker = true;
    }

    /// <summary>
    /// Closes the inline dropdown.
    /// </summary>
    private void ClosePicker()
    {
        _showPicker = false;
    }

    /// <summary>
    /// Opens the webcam capture modal and defers starting the webcam until after the video element renders.
    /// </summary>
    private void OpenWebcamFromPicker()
    {
        _showPicker = false;
        _showWebcamModal = true;
        // The video element exists only after the next render, so startWebcam is deferred to
        // OnAfterRenderAsync.
        _pendingWebcamStart = true;
    }

    /// <summary>
    /// Captures a still image from the active webcam stream, displays it as the new image,
    /// and notifies the parent.
    /// </summary>
    private async Task CapturePhoto()
    {
        try
        {
            WebcamCaptureResult capture = await Js.InnerInvokeAsync<WebcamCaptureResult>(
                "captureWebcam",
                _webcamVideoId,
                MAX_THUMBNAILPHOTO_SIZE,
                MaxUploadDimension ?? 0);

            // The stream is stopped before the result is checked, so the camera is released even
            // when the capture returns nothing.
            await Js.InnerInvokeVoidAsync("stopWebcam", _webcamVideoId);
            _showWebcamModal = false;

            if (capture is null || string.IsNullOrEmpty(capture.Image))
            {
                return;
            }

            _isUploading = true;
            // The preview shows the thumbnail when one is returned and falls back to the full
            // image otherwise.
            FileUrl = capture.Thumbnail ?? capture.Image;
            StateHasChanged();

            try
            {
                if (ImageChanged.HasDelegate)
                {
                    // If this model is passed back as Image, SetParametersAsync turns the ".png"
                    // in the name into the MIME subtype.
                    await ImageChanged.InvokeAsync(new ImageUploadModel
                    {
                        Name = $"webcam_{DateTime.UtcNow:yyyyMMddHHmmss}.png",
                        ImageBase64 = StripDataUrlPrefix(capture.Image),
                        ThumbnailBase64 = StripDataUrlPrefix(capture.Thumbnail ?? capture.Image)
                    });
                }
            }
            finally
            {
                _isUploading = false;
                StateHasChanged();
            }
        }
        catch (Exception ex)
        {
            _isUploading = false;
            await JsHelper.ToastError(JsRuntime, ex.Message, timeout: 5000);
        }
    }

    /// <summary>
    /// Stops the webcam stream and closes the capture modal without changing the image.
    /// </summary>
    private async Task CloseWebcam()
    {
        try
        {
            await Js.InnerInvokeVoidAsync("stopWebcam", _webcamVideoId);
        }
        catch
        {
            // Best-effort cleanup; the modal will close regardless.
        }

        _showWebcamModal = false;
    }

    /// <summary>
    /// Removes the <c>data:</c> URL prefix (e.g. <c>data:image/jpeg;base64,</c>) from a base64 data URL.
    /// </summary>
    private static string StripDataUrlPrefix(string dataUrl)
    {
        if (string.IsNullOrEmpty(dataUrl))
        {
            return dataUrl;
        }

        // Base64 text contains no commas, so everything after the first comma is the payload. For
        // example, "data:image/jpeg;base64,AAAA" becomes "AAAA".
        int commaIndex = dataUrl.IndexOf(',');
        if (commaIndex < 0)
        {
            // Input without a comma is treated as bare base64 and returned unchanged.
            return dataUrl;
        }

        return dataUrl.Substring(commaIndex + 1);
    }

    /// <summary>
    /// Opens the large image preview modal.
    /// </summary>
    private void ShowPreview()
    {
        showImageModal = true;
        StateHasChanged();
    }

    /// <summary>
    /// Closes the large image preview modal.
    /// </summary>
    private void ClosePreview()
    {
        showImageModal = false;
    }

    /// <summary>
    /// Removes the current image from display and notifies the parent that it was deleted.
    /// </summary>
    private async Task DeleteImage()
    {
        if (await JsHelper.Confirm(JsRuntime, Loc["DeleteConfirmation"]))
        {
            FileUrl = null;
            if (ImageChanged.HasDelegate)
            {
                // A null model tells the parent that the image was deleted.
                await ImageChanged.InvokeAsync(null);
            }
        }
    }

    #endregion

    #region Event Handlers

    /// <inheritdoc />
    public override async Task SetParametersAsync(ParameterView parameters)
    {
        await base.SetParametersAsync(parameters);

        // FileUrl is only overwritten when this parameter set carries a non-null Image. Otherwise
        // the current preview, such as a freshly uploaded thumbnail, stays on screen.
        ImageUploadModel image = parameters.GetValueOrDefault<ImageUploadModel>(nameof(Image));
        if (image is not null)
        {
            // The MIME subtype comes from the file name's extension, so "photo.png" yields
            // "data:image/png;base64,...". A name without an extension leaves the subtype empty.
            FileUrl = $"data:image/{Path.GetExtension(image.Name)?.TrimStart('.')};base64,{image.ImageBase64}";
        }
    }

    /// <inheritdoc />
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender && !_platformInitialized)
        {
            _platformInitialized = true;

            try
            {
                await Js.InnerInvokeVoidAsync("setupPlatformClass");
            }
            catch
            {
                // Non-critical UI enhancement.
            }
        }

        if (_pendingWebcamStart)
        {
            // The flag is cleared before the call so that the re-render requested in the catch
            // block does not start the webcam a second time.
            _pendingWebcamStart = false;

            try
            {
                await Js.InnerInvokeVoidAsync("startWebcam", _webcamVideoId);
            }
            catch (Exception ex)
            {
                _showWebcamModal = false;
                await JsHelper.ToastError(JsRuntime, ex.Message, timeout: 5000);
                StateHasChanged();
            }
        }
    }

    /// <summary>
    /// Handles file selection, resolves the image to the configured maximum dimension,
    /// gets a thumbnail, updates the display immediately, and invokes <see cref="ImageChanged"/>.
    /// </summary>
    /// <param name="args">The file change event.</param>
    private async Task OnFileChange(InputFileChangeEventArgs args)
    {
        _showPicker = false;
        _isUploading = true;
        // The spinner is rendered before the awaits that follow, which may take a while for large
        // files.
        StateHasChanged();

        try
        {
            IBrowserFile file = args.File;

            // The thumbnail is scaled to fit within 48x48 and keeps its aspect ratio, so a
            // 1200x800 image gives 48x32.
            IBrowserFile thumbnailFile = await file.RequestImageFileAsync(file.ContentType, MAX_THUMBNAILPHOTO_SIZE, MAX_THUMBNAILPHOTO_SIZE);
            string contentImageType = file.ContentType;
            string thumbnailBase64 = await GetBase64String(thumbnailFile);
            FileUrl = $"data:{contentImageType};base64,{thumbnailBase64}";

            // Without MaxUploadDimension, the original file is sent unchanged.
            IBrowserFile uploadFile = MaxUploadDimension is int maxDimension
                ? await file.RequestImageFileAsync(file.ContentType, maxDimension, maxDimension)
                : file;

            if (ImageChanged.HasDelegate)
            {
                await ImageChanged.InvokeAsync(new ImageUploadModel
                {
                    Name = file.Name,
                    ImageBase64 = await GetBase64String(uploadFile),
                    ThumbnailBase64 = await GetBase64String(thumbnailFile)
                });
            }
        }
        catch (Exception ex)
        {
            // The preview is cleared on failure, so the add button returns instead of a partial
            // thumbnail.
            FileUrl = null;
            await JsHelper.ToastError(JsRuntime, ex.Message, timeout: 5000);
        }
        finally
        {
            _isUploading = false;
            StateHasChanged();
        }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Each call opens a new stream, so the same file can be read more than once.
    /// </summary>
    private static async Task<string> GetBase64String(IBrowserFile imageFile)
    {
        using Stream stream = imageFile.OpenReadStream(21000000L);
        using MemoryStream memoryStream = new();
        await stream.CopyToAsync(memoryStream);

        return Convert.ToBase64String(memoryStream.ToArray());
    }

    #endregion

    #region Overrides

    /// <summary>
    /// Returns the additional attributes applied to the file upload input.
    /// </summary>
    protected virtual IDictionary<string, object> GetUploadAdditionalAttributes()
    {
        Dictionary<string, object> attributes = new() { ["id"] = _uploadInputId };
        if (!string.IsNullOrEmpty(Accept))
        {
            attributes.Add("accept", Accept);
        }

        return attributes;
    }

    /// <summary>
    /// Returns the additional attributes applied to the camera input.
    /// </summary>
    protected virtual IDictionary<string, object> GetCameraAdditionalAttributes()
    {
        Dictionary<string, object> attributes = new() { ["id"] = _cameraInputId };
        if (!string.IsNullOrEmpty(Accept))
        {
            attributes.Add("accept", Accept);
        }

        if (!string.IsNullOrEmpty(Capture))
        {
            attributes.Add("capture", Capture);
        }

        return attributes;
    }

    /// <inheritdoc />
    public async ValueTask DisposeAsync()
    {
        if (_showWebcamModal)
        {
            await CloseWebcam();
        }

        await Js.DisposeAsync();
    }

    #endregion

    #region Nested Classes, Enumerations, and Delegates

    /// <summary>
    /// JSON payload returned by the webcam capture script.
    /// </summary>
    private class WebcamCaptureResult
    {
        public string Image { get; set; }

        public string Thumbnail { get; set; }
    }

    #endregion
}
