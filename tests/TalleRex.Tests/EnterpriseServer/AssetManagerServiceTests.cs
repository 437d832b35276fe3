using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Dto.AssetManager;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Controllers.AssetManager;
using TalleRex.EnterpriseServer.Base.AssetManager;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using Xunit;
using static TalleRex.Tests.WebPortalServer.ServerFakes;
using IAssetManagerService = TalleRex.EnterpriseServer.Code.AssetManager.IAssetManagerController;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// The asset manager, from the portal server's controllers through es* to the services and SQLite.
/// </summary>
public class AssetManagerServiceTests
{
    private static int Customer(EsDatabase db, string name)
    {
        using var scope = db.Scope(1);
        var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        var user = new UsersEntity { OwnerID = 1, Username = name, RoleID = (int)UserRole.User, StatusID = 1 };
        context.Add(user);
        context.SaveChanges();
        return user.UserID;
    }

    private static (IProxyProvider, AuthorizedUserProvider) Admin(IServiceScope scope)
    {
        var proxies = new ProxyProvider(new HttpContextAccessor(), scope.ServiceProvider);
        var (authorized, _) = SignedIn(proxies, Claims(new UserInfo { UserId = 1, Username = "serveradmin", Role = UserRole.Administrator }, PeerPermContext.Admin));
        return (proxies, authorized);
    }

    /// <summary>
    /// A section, a category and a "Laptop" type with a required serial number and a drop-down of models, as the
    /// administrator makes them on the catalogue pages; gives the type.
    /// </summary>
    private static async Task<AssetManagerAssetTypeUi> LaptopType(IProxyProvider proxies, AuthorizedUserProvider authorized)
    {
        var section = await new AssetManagerSectionsController(proxies, authorized).AddSection(new AssetManagerSectionUi { Name = "Hardware", IsActive = true });
        var category = await new AssetManagerCategoriesController(proxies, authorized).AddCategory(new AssetManagerCategoryUi { Name = "Computers", SectionId = section, IsActive = true });
        var types = new AssetManagerAssetTypesController(proxies, authorized);
        var id = await types.AddAssetType(new AssetManagerAssetTypeUi
        {
            Name = "Laptop",
            CategoryId = category,
            Properties =
            [
                new() { Name = "Serial number", Type = AssetManagerDataTypeUi.TextField, IsRequired = true },
                new() { Name = "Model", Type = AssetManagerDataTypeUi.DropDown, DropDownMetaData = new DropDownMetaDataUi { Items = ["T14", "X1"] } },
            ],
        });
        return await types.GetAssetType(id);
    }

    private static AssetManagerAssetUi Laptop(int userId, AssetManagerAssetTypeUi type, string name, string serial, string model)
    {
        var asset = new AssetManagerAssetUi { UserId = userId, AssetTypeId = type.Id, Name = name };
        asset.Properties.Add(new AssetManagerAssetPropertyUi { PropertyId = type.Properties[0].Id, Value = serial });
        asset.Properties.Add(new AssetManagerAssetPropertyUi { PropertyId = type.Properties[1].Id, Value = model });
        return asset;
    }

    [Fact]
    public async Task Administrator_makes_an_asset_type_with_two_properties_and_an_asset_of_it()
    {
        using var db = new EsDatabase();
        var alpha = Customer(db, "alpha");
        using var scope = db.Scope(1);
        var (proxies, authorized) = Admin(scope);
        var type = await LaptopType(proxies, authorized);
        Assert.Equal(new[] { "Serial number", "Model" }, type.Properties.Select(p => p.Name));
        Assert.Equal(new[] { "T14", "X1" }, type.Properties[1].DropDownMetaData!.Items);

        var assets = new AssetManagerAssetsController(proxies, authorized);
        var id = await assets.AddAsset(Laptop(alpha, type, "Anna's laptop", "SN-100", "T14"));

        var asset = await assets.GetAsset(id);
        Assert.Equal("Anna's laptop", asset.Name);
        Assert.Equal(new[] { "SN-100", "T14" }, asset.Properties.OrderBy(p => p.PropertyId).Select(p => p.Value));
        Assert.Equal("Laptop", Assert.Single(await assets.GetAssets(alpha, AssetState.Active)).AssetType!.Name);
        Assert.Equal(1, Assert.Single(await new AssetManagerAssetTypesController(proxies, authorized).GetAssetTypesForTable(null)).AssetsCount);
    }

    [Fact]
    public async Task An_asset_keeps_its_earlier_version_its_log_and_goes_to_the_archive_whole()
    {
        using var db = new EsDatabase();
        var alpha = Customer(db, "alpha");
        using var scope = db.Scope(1);
        var (proxies, authorized) = Admin(scope);
        var type = await LaptopType(proxies, authorized);
        var assets = new AssetManagerAssetsController(proxies, authorized);
        var id = await assets.AddAsset(Laptop(alpha, type, "Anna's laptop", "SN-100", "T14"));

        var changed = Laptop(alpha, type, "Anna's laptop", "SN-200", "X1");
        changed.Id = id;
        await assets.UpdateAsset(changed);
        var before = Assert.Single(await assets.GetAssetPredecessors(id));
        await assets.ReplaceCurrentAssetWithPredecessor(before.Id);
        Assert.Contains("SN-100", (await assets.GetAsset(id)).Properties.Select(p => p.Value));
        var log = await new AssetsLogController(proxies, authorized).GetLogs(new AssetsLogFilter { AssetId = id, PageSize = 10 });
        Assert.Equal(3, log.Total);

        var archive = new ArchivedAssetsController(proxies, authorized);
        await archive.MoveAssetToArchive(id);
        Assert.Empty(await assets.GetAssets(alpha, AssetState.All));
        var archived = await archive.GetArchivedAsset(Assert.Single(await archive.GetArchivedAssets(alpha)).Id);
        Assert.Equal("Computers", archived.AssetCategoryName);
        Assert.Equal(new[] { "SN-100", "T14" }, archived.ArchivedAssetProperties.Select(p => p.Value));
        Assert.Contains(archived.ArchivedAssetLogs, l => l.Comment == "Asset archived");
    }

    [Fact]
    public async Task The_rules_required_values_the_catalogue_for_administrators_and_no_reach_into_another_customer()
    {
        using var db = new EsDatabase();
        var alpha = Customer(db, "alpha");
        var bravo = Customer(db, "bravo");
        AssetManagerAssetTypeUi type;
        int id;
        using (var scope = db.Scope(1))
        {
            var (proxies, authorized) = Admin(scope);
            type = await LaptopType(proxies, authorized);
            var assets = new AssetManagerAssetsController(proxies, authorized);
            var error = await Assert.ThrowsAsync<ArgumentException>(() => assets.AddAsset(Laptop(alpha, type, "No serial", " ", "X1")));
            Assert.Contains("Serial number", error.Message);
            id = await assets.AddAsset(Laptop(alpha, type, "Anna's laptop", "SN-100", "T14"));
        }

        using var customer = db.Scope(bravo, UserRole.User);
        var service = customer.ServiceProvider.GetRequiredService<IAssetManagerService>();
        await Assert.ThrowsAsync<UnauthorizedAccessException>(() => service.GetAsset(id));
        await Assert.ThrowsAsync<UnauthorizedAccessException>(() => service.GetAssets(alpha, null, false));
        await Assert.ThrowsAsync<UnauthorizedAccessException>(() => service.AddSection(new AssetManagerSection { Name = "Mine" }));
        Assert.Equal(0, (await service.GetAssetTypesForTable(null)).Single().AssetsCount);
    }

    [Fact]
    public async Task A_picture_of_a_qr_code_is_read_to_its_serial_number_and_one_without_a_code_answers_empty()
    {
        using var db = new EsDatabase();
        using var scope = db.Scope(1);
        var (proxies, authorized) = Admin(scope);
        var assets = new AssetManagerAssetsController(proxies, authorized);

        var pixels = new ZXing.BarcodeWriterPixelData { Format = ZXing.BarcodeFormat.QR_CODE, Options = { Width = 200, Height = 200 } }.Write("SN-4711");
        using var bitmap = new SkiaSharp.SKBitmap(new SkiaSharp.SKImageInfo(pixels.Width, pixels.Height, SkiaSharp.SKColorType.Bgra8888));
        System.Runtime.InteropServices.Marshal.Copy(pixels.Pixels, 0, bitmap.GetPixels(), pixels.Pixels.Length);
        string Jpeg(SkiaSharp.SKBitmap picture) => "data:image/jpeg;base64," + Convert.ToBase64String(picture.Encode(SkiaSharp.SKEncodedImageFormat.Jpeg, 90).ToArray());
        Assert.Equal("SN-4711", await assets.DecodeAssetQrCode(Jpeg(bitmap)));

        bitmap.Erase(SkiaSharp.SKColors.White);
        Assert.Equal("", await assets.DecodeAssetQrCode(Jpeg(bitmap)));
        // A scanner's text still comes back as it was sent.
        Assert.Equal("SN-1", await assets.DecodeAssetQrCode("data:text/plain;base64," + Convert.ToBase64String("SN-1"u8.ToArray())));
    }
}
