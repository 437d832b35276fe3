/*
 * Lets the user attach a QR code to an asset and view it. When no serial number is set, it shows
 * an image upload and sends the uploaded image to the server to decode. A successful decode
 * updates the serial number and reports it to the parent, and an unreadable image shows an error
 * toast. Once a serial is set, it shows a small QR code of the asset's full page URL and a button
 * that opens a modal with a full-size copy. The URL is rebuilt from the serial on every parameter
 * update and after each successful decode.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls.ImageUpload;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.AssetManager;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.AssetManager.Assets.Components;

public class AssetQrCode : ComponentBase
{
    [Inject]
    private IAssetManagerAssetsController AssetManagerAssetsController { get; set; } = null!;
    [Inject]
    private IJSRuntime Js { get; set; } = null!;

    [Parameter]
    public bool Redesign { get; set; }
    [Parameter]
    public bool Disabled { get; set; }
    [Parameter]
    public string? QrCodeSerialNumber { get; set; }
    [Parameter]
    public EventCallback<string> QrCodeSerialNumberChanged { get; set; }

    [Inject]
    private NavigationManager NavigationManager { get; set; } = null!;
    private string? _assetUrl;
    /// <summary>
    /// Filled by the component reference capture during the first render; ShowQrCode relies on it,
    /// and its button only appears after that render.
    /// </summary>
    private ModalDialog? _qrCodeModal = null!;

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        // A null class makes Blazor leave the attribute off, so the wrapper is unstyled outside
        // the redesign.
        __builder.AddAttribute(1, "class", Redesign ? "asset-details-qr" : null);
        if (string.IsNullOrEmpty(QrCodeSerialNumber))
        {
            __builder.OpenComponent<ImageUpload>(2);
            __builder.AddAttribute(3, "Disabled", Disabled);
            __builder.AddAttribute(4, "ImageChanged", EventCallback.Factory.Create<ImageUploadModel>(this, UploadImage));
            __builder.AddAttribute(5, "MaxUploadDimension", (int?)1600);
            __builder.CloseComponent();
        }
        else
        {
            __builder.OpenElement(6, "div");
            __builder.AddAttribute(7, "class", "inner-qr-code-container");
            __builder.OpenComponent<QrCode>(8);
            __builder.AddAttribute(9, "Width", (int?)200);
            __builder.AddAttribute(10, "Height", (int?)200);
            __builder.AddAttribute(11, "Value", _assetUrl);
            // The QR component can report a different value back, and this stores it as the
            // current URL used by the link and the modal.
            __builder.AddAttribute(12, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _assetUrl = value));
            __builder.CloseComponent();
            __builder.CloseElement();

            if (Redesign)
            {
                __builder.OpenElement(13, "a");
                __builder.AddAttribute(14, "class", "asset-qr-link");
                __builder.AddAttribute(15, "href", _assetUrl);
                __builder.AddAttribute(16, "target", "_blank");
                __builder.AddAttribute(17, "rel", "noopener noreferrer");
                __builder.AddAttribute(18, "title", _assetUrl);
                __builder.AddContent(19, LocalizationHelper.Localize<AssetQrCode>(this, "OpenAssetLink"));
                __builder.CloseElement();
            }

            __builder.OpenElement(20, "div");
            __builder.AddAttribute(21, "class", "form-group show-qr-code");
            __builder.OpenComponent<LinkButton>(22);
            __builder.AddAttribute(23, "Class", "mr-2 show-qr-code");
            __builder.AddAttribute(24, "IconClass", "fas fa-eye");
            __builder.AddAttribute(25, "Title", LocalizationHelper.Localize<AssetQrCode>(this, "ShowQrCode"));
            __builder.AddAttribute(26, "OnClick", EventCallback.Factory.Create(this, ShowQrCode));
            __builder.AddAttribute(27, "ChildContent", (RenderFragment)(__builder2 =>
            {
                __builder2.AddContent(28, LocalizationHelper.Localize<AssetQrCode>(this, "ShowQrCode"));
            }));
            __builder.CloseComponent();
            __builder.CloseElement();
        }
        __builder.CloseElement();

        // The modal is rendered in both branches, so its reference exists even before a serial
        // number is set.
        __builder.OpenComponent<ModalDialog>(29);
        __builder.AddAttribute(30, "Title", LocalizationHelper.Localize<AssetQrCode>(this, "ShowQrCode"));
        __builder.AddAttribute(31, "TitleIconClass", "fas fa-qrcode");
        __builder.AddAttribute(32, "ShowOkButton", false);
        __builder.AddAttribute(33, "CancelButtonCaption", LocalizationHelper.Localize<AssetQrCode>(this, "Close"));
        __builder.AddAttribute(34, "ChildContent", (RenderFragment)(__builder2 =>
        {
            __builder2.OpenElement(35, "div");
            __builder2.OpenComponent<QrCode>(36);
            __builder2.AddAttribute(37, "FullSize", true);
            __builder2.AddAttribute(38, "Value", _assetUrl);
            __builder2.AddAttribute(39, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _assetUrl = value));
            __builder2.CloseComponent();
            __builder2.CloseElement();
        }));
        __builder.AddComponentReferenceCapture(40, value => _qrCodeModal = (ModalDialog)value);
        __builder.CloseComponent();
    }

    /// <summary>
    /// Rebuilding here keeps the URL in step whenever the parent passes a new serial number.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        UpdateAssetUrl();
        await base.OnParametersSetAsync();
    }

    private async Task ShowQrCode()
    {
        await _qrCodeModal!.OpenDialog();
    }

    private void UpdateAssetUrl()
    {
        // Becomes null when the serial is null or empty. Otherwise it is an absolute URL to the
        // asset page, built from the app's base URI with the serial in its QR code query
        // parameter.
        _assetUrl = !string.IsNullOrEmpty(QrCodeSerialNumber)
            ? UrlInfo.BuildFullUrl(Control.DocumentationAssetManager_Asset, NavigationManager.BaseUri,
                queryParams: new QueryParams
                {
                    { QueryParam.DocumentationAssets_QrCode, QrCodeSerialNumber }
                })
            : null;
    }

    private async Task UploadImage(ImageUploadModel imageUploadModel)
    {
        // A missing model, missing base64 data or an empty decode result all fall through to the
        // error toast.
        if (imageUploadModel is not null && imageUploadModel.ImageBase64 is not null)
        {
            var result = await AssetManagerAssetsController.DecodeAssetQrCode(imageUploadModel.ImageBase64);
            if (!string.IsNullOrEmpty(result))
            {
                // The parameter is set locally so this component switches to the QR view at once,
                // without waiting for the parent to pass the value back.
                QrCodeSerialNumber = result;
                await QrCodeSerialNumberChanged.InvokeAsync(QrCodeSerialNumber);

                // Setting the property here does not trigger OnParametersSetAsync, so the URL must
                // be rebuilt by hand before re-rendering.
                UpdateAssetUrl();
                StateHasChanged();
                return;
            }
        }
        await JsHelper.ToastError(Js, LocalizationHelper.Localize<AssetQrCode>(this, "UnableToRead"));
    }
}
