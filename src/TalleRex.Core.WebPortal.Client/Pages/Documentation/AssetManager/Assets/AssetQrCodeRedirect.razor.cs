/*
 * Picks a QR serial number from the `/a/` catch-all path or the `qrCode` query value, looks the
 * asset up and redirects. With no serial it goes to the asset index. When an asset matches it goes
 * to that asset's general edit page. Otherwise it goes to the add page with the serial number
 * prefilled.
 */
using Control = TalleRex.Core.WebPortal.Shared.Consts.Control;
using TalleRex.Core.WebPortal.Controllers.AssetManager;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.AssetManager.Assets;

[Authorize]
[Route("/documentation/assets")]
[Route("/documentation/asset-manager/assets")]
[Route("/a/{*QrPath}")]
public class AssetQrCodeRedirect : ComponentBase
{
    [Parameter]
    [SupplyParameterFromQuery(Name = "qrCode")]
    public string? AssetQrCodeSerialNumber { get; set; }

    [Parameter]
    public string? QrPath { get; set; }

    [Inject]
    private IJSRuntime JS { get; set; } = null!;

    [Inject]
    private NavigationManager NavigationManager { get; set; } = null!;

    [Inject]
    private IAssetManagerAssetsController AssetsController { get; set; } = null!;

    protected override async Task OnInitializedAsync()
    {
        // A non-blank path wins, and the query value is then ignored.
        string? qrCodeSerialNumber = !string.IsNullOrWhiteSpace(QrPath)
            ? QrPath.GetLastPathSegment()
            : AssetQrCodeSerialNumber;

        if (string.IsNullOrWhiteSpace(qrCodeSerialNumber))
        {
            NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.DocumentationAssetManager_AssetIndex)!);
            return;
        }
        else
        {
            Dto.AssetManager.AssetManagerAssetUi? asset =
                await AssetsController.GetAssetByQrCodeSerialNumber(qrCodeSerialNumber);

            if (asset is not null)
            {
                // The edit URL is built with the asset owner's UserId, not the current user's. The
                // Id is formatted with the invariant culture so the query value is plain digits.
                NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.DocumentationAssetManager_AssetEditGeneral,
                    asset.UserId, queryParams: new QueryParams
                    {
                        { QueryParam.Id, asset.Id.ToString(System.Globalization.CultureInfo.InvariantCulture) }
                    })!);
            }
            else
            {
                NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.DocumentationAssetManager_AssetAdd,
                    queryParams: new QueryParams
                    {
                        { QueryParam.DocumentationAssets_QrCode, qrCodeSerialNumber }
                    })!);
                return;
            }
        }

        // Only the found-asset branch reaches this line; the other two branches return after
        // navigating.
        await base.OnInitializedAsync();
    }
}
