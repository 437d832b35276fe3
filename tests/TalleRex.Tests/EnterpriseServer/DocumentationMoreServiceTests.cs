using System.IO.Compression;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Dto.Documentation;
using TalleRex.Core.WebPortal.Dto.Documentation.Certificates;
using TalleRex.Core.WebPortal.Dto.Documentation.Gallery;
using TalleRex.Core.WebPortal.Dto.Documentation.Passwords;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Controllers.Documentation;
using TalleRex.Core.WebPortal.Server.Services.Documentation;
using TalleRex.EnterpriseServer.Base.Documentation.Access;
using TalleRex.EnterpriseServer.Base.Documentation.Certificates;
using TalleRex.EnterpriseServer.Base.Documentation.Confirmation;
using TalleRex.EnterpriseServer.Base.Documentation.Passwords;
using TalleRex.EnterpriseServer.Base.Documentation.TaggedItems;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.Documentation.Access;
using TalleRex.EnterpriseServer.Code.Documentation.Certificate;
using TalleRex.EnterpriseServer.Code.Documentation.Passwords;
using Xunit;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// The documentation's certificates, photo gallery and access requests, from the portal server's controllers through
/// es* to the services and SQLite.
/// </summary>
public class DocumentationMoreServiceTests
{
    private static int Customer(EsDatabase db, string name = "alpha")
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

    private static byte[] Pfx(string password)
    {
        using var rsa = RSA.Create(2048);
        var request = new CertificateRequest("CN=shop.example.test", rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        var names = new SubjectAlternativeNameBuilder();
        names.AddDnsName("shop.example.test");
        names.AddDnsName("www.shop.example.test");
        request.CertificateExtensions.Add(names.Build());
        using var certificate = request.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddDays(90));
        return certificate.Export(X509ContentType.Pfx, password);
    }

    [Fact]
    public async Task Administrator_keeps_a_certificate_reads_its_password_and_exports_it_with_its_key()
    {
        using var db = new EsDatabase();
        var alpha = Customer(db);
        using var scope = db.Scope(1);
        var (proxies, authorized) = Admin(scope);
        var page = new DocCertificatesController(proxies, authorized);

        await page.Create(new DocCertificateEditionModel { UserId = alpha, Description = "Shop TLS", Cert = Pfx("p@ss"), Password = "p@ss" });

        var row = Assert.Single((await page.GetCertificates(new DocCertificateTablePagedFilter { UserId = alpha, PageSize = 10 })).Data);
        Assert.Equal("CN=shop.example.test", row.Subject);
        Assert.Contains("www.shop.example.test", row.SubjectAlternativeNames);
        Assert.Equal("p@ss", await page.GetPasswordValue(row.Id, PasswordRequestTypeUi.View));

        var zip = new ZipArchive(new MemoryStream((await page.ExportCertificates([row.Id], true, true, false))!));
        Assert.Equal(new[] { "Shop_TLS.crt", "Shop_TLS.key" }, zip.Entries.Select(e => e.FullName));
        using var key = new StreamReader(zip.GetEntry("Shop_TLS.key")!.Open());
        Assert.StartsWith("-----BEGIN PRIVATE KEY-----", await key.ReadToEndAsync());
        Assert.Contains((await page.GetLogs(row.Id, new() { PageSize = 10 })).Data, l => l.Comment.Contains("exported"));

        var error = await Assert.ThrowsAsync<ArgumentException>(() => page.Create(new DocCertificateEditionModel { UserId = alpha, Description = "Bad", Cert = Pfx("right"), Password = "wrong" }));
        Assert.Contains("password", error.Message);
    }

    [Fact]
    public async Task Administrator_uploads_a_photo_to_an_album_and_the_page_shows_it_back()
    {
        using var db = new EsDatabase();
        var alpha = Customer(db);
        using var scope = db.Scope(1);
        var (proxies, authorized) = Admin(scope);
        var page = new DocGalleryController(proxies, authorized, new DocService(authorized, proxies, null!));
        byte[] png = [0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 1, 2, 3];
        var http = new DefaultHttpContext();
        http.Request.Form = new FormCollection([], new FormFileCollection { new FormFile(new MemoryStream(png), 0, png.Length, "file", "rack.png") });
        page.ControllerContext = new ControllerContext { HttpContext = http };

        var album = await page.AddAlbum(new DocGalleryAlbumEditionModel { UserId = alpha, Name = "Server room" });
        var uploaded = await page.UploadImage(alpha, album, default, "Server room", null, null);

        var photo = Assert.Single(await page.GetPhotos(album));
        Assert.Equal(uploaded.ImegeIds.Single(), photo.Id);
        Assert.True(photo.IsMainImage);
        var file = Assert.IsType<FileContentResult>(await page.Image(photo.ExternalPath!.Split("path=")[1]));
        Assert.Equal(png, file.FileContents);
        Assert.Equal("image/png", file.ContentType);
        Assert.Equal(1, Assert.Single(await page.GetAlbums(alpha, null, null)).Photos);
    }

    [Fact]
    public async Task A_peer_reads_a_private_password_only_after_an_authorizer_approves_its_request()
    {
        using var db = new EsDatabase();
        var alpha = Customer(db);
        int peer, id;
        const string secret = "JBSWY3DPEHPK3PXP";
        using (var admin = db.Scope(1))
        {
            var context = admin.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
            var user = new UsersEntity { OwnerID = alpha, Username = "alpha-peer", RoleID = (int)UserRole.User, StatusID = 1, IsPeer = true, AuthenticatorOtpSecret = secret };
            context.Add(user);
            context.SaveChanges();
            peer = user.UserID;
            id = admin.ServiceProvider.GetRequiredService<IPasswordsController>()
                .AddPassword("Domain admin", true, alpha, [], LinkedItemType.Password, DateTime.UtcNow, DateTime.UtcNow, 1, 1, "d0main!", false);
        }

        using (var scope = db.Scope(peer, UserRole.User, alpha, isPeer: true))
        {
            var services = scope.ServiceProvider;
            Assert.Throws<UnauthorizedAccessException>(() => services.GetRequiredService<IPasswordsController>().GetPasswordValueById(id, PasswordRequestType.View));
            var access = services.GetRequiredService<IAccessItemsController>();
            var request = new DocRequestAccessForItemData { ItemId = id, LinkedItemType = LinkedItemType.Password, ConfirmationRequestToken = Guid.NewGuid(), Comment = "Reset a server" };
            request.ConfirmationRequestPincode = "000000";
            Assert.True(await access.RequestAccess(request) < 0);
            request.ConfirmationRequestPincode = Totp(secret);
            Assert.True(await access.RequestAccess(request) > 0);
            Assert.Equal(DocAccessRequestState.Valid, access.GetAccessRequestState(id, peer, LinkedItemType.Password));
            Assert.Throws<UnauthorizedAccessException>(() => access.ConfirmRequest(id, peer, ConfirmAccessRequestItem.Approve, LinkedItemType.Password, "", "", DateTime.UtcNow, null, 1, true));
        }

        using (var admin = db.Scope(1))
        {
            var access = admin.ServiceProvider.GetRequiredService<IAccessItemsController>();
            Assert.Equal(1, access.GetPendingAccessRequestsCount());
            Assert.Equal("Reset a server", (await access.GetInfoForConfirmation(id, peer, LinkedItemType.Password)).Comment);
            access.ConfirmRequest(id, peer, ConfirmAccessRequestItem.Approve, LinkedItemType.Password, "ok", "", DateTime.UtcNow, null, 1, true);
            Assert.Equal(DocAccessRequestState.AccessGranted, access.GetAccessRequestState(id, peer, LinkedItemType.Password));
        }

        using (var scope = db.Scope(peer, UserRole.User, alpha, isPeer: true))
            Assert.Equal("d0main!", scope.ServiceProvider.GetRequiredService<IPasswordsController>().GetPasswordValueById(id, PasswordRequestType.View));
    }

    [Fact]
    public void A_customer_is_refused_another_customers_certificates()
    {
        using var db = new EsDatabase();
        var alpha = Customer(db);
        var bravo = Customer(db, "bravo");
        int id;
        using (var admin = db.Scope(1))
            id = admin.ServiceProvider.GetRequiredService<ICertificatesController>()
                .AddCertificate("Shop TLS", false, alpha, [], LinkedItemType.Certificate, DateTime.UtcNow, DateTime.UtcNow, 1, 1, Pfx("x"), "x");

        using var scope = db.Scope(bravo, UserRole.User);
        var certificates = scope.ServiceProvider.GetRequiredService<ICertificatesController>();
        Assert.Throws<UnauthorizedAccessException>(() => certificates.GetCertificateValueById(id));
        Assert.False(certificates.CheckCertificatesAccess([id]));
        Assert.Throws<UnauthorizedAccessException>(() => scope.ServiceProvider.GetRequiredService<ICertificateExportController>().ExportCertificates([id], [CertificatesExportTypes.CrtFile]));
    }

    /// <summary>
    /// The authenticator app's current code (RFC 6238) for a Base32 secret.
    /// </summary>
    private static string Totp(string base32)
    {
        var bits = string.Concat(base32.Select(c => Convert.ToString("ABCDEFGHIJKLMNOPQRSTUVWXYZ234567".IndexOf(c), 2).PadLeft(5, '0')));
        var key = Enumerable.Range(0, bits.Length / 8).Select(i => Convert.ToByte(bits.Substring(i * 8, 8), 2)).ToArray();
        var counter = BitConverter.GetBytes(DateTimeOffset.UtcNow.ToUnixTimeSeconds() / 30);
        if (BitConverter.IsLittleEndian)
            Array.Reverse(counter);
        var hash = HMACSHA1.HashData(key, counter);
        var offset = hash[^1] & 0x0F;
        var binary = ((hash[offset] & 0x7F) << 24) | (hash[offset + 1] << 16) | (hash[offset + 2] << 8) | hash[offset + 3];
        return (binary % 1_000_000).ToString("D6");
    }
}
