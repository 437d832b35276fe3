/*
 * Renders a QR code for Value, or an empty placeholder button when Value is null. Each time
 * parameters are set, the code is rebuilt as PNG bytes and stored as base64, which the render step
 * inlines as a data URI.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using QRCoder;

namespace TalleRex.Core.WebPortal.Components;

public class QrCode : ComponentBase
{
    private string? _base64Image;

    [Parameter]
    public string? Value { get; set; }
    [Parameter]
    public EventCallback<string> ValueChanged { get; set; }

    [Parameter]
    public int? Width { get; set; }
    [Parameter]
    public int? Height { get; set; }
    [Parameter]
    public bool FullSize { get; set; }

    protected override async Task OnParametersSetAsync()
    {
        await base.OnParametersSetAsync();

        if (Value != null)
        {
            var generator = new QRCodeGenerator();
            // Level Q is the QR error-correction level that can recover roughly a quarter of
            // damaged codewords.
            var qrCodeData = generator.CreateQrCode(Value, QRCodeGenerator.ECCLevel.Q);
            var qrCode = new PngByteQRCode(qrCodeData);
            // Draws 10 pixels per module, so the PNG grows with the symbol size.
            _base64Image = Convert.ToBase64String(qrCode.GetGraphic(10));
        }
        else
        {
            _base64Image = null;
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        if (_base64Image is null)
        {
            __builder.AddMarkupContent(0, "<button class=\"cynedex-qr cynedex-qr--empty\" type=\"button\" b-s8nlb1y5vo><span class=\"brilalin-plus\" b-s8nlb1y5vo></span></button>");
            return;
        }
        __builder.OpenElement(1, "img");
        __builder.AddAttribute(2, "src", "data:image/png;base64," + _base64Image);
        __builder.AddAttribute(3, "alt", Value);
        // When FullSize is false the null adds nothing, which leaves "cynedex-qr " with a trailing
        // space.
        __builder.AddAttribute(4, "class", "cynedex-qr " + (FullSize ? "is-full" : null));
        // Width and Height only set the displayed size, and each falls back to 300.
        __builder.AddAttribute(5, "width", Width.GetValueOrDefault(300));
        __builder.AddAttribute(6, "height", Height.GetValueOrDefault(300));
        __builder.AddAttribute(7, "b-s8nlb1y5vo");
        __builder.CloseElement();
    }


}
