using TalleRex.EnterpriseServer.Base.Auth;
using TalleRex.EnterpriseServer.Base.Documentation.TaggedItems;
using TalleRex.EnterpriseServer.Base.Documentation.Tags;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.ClientBuiltin;
using TalleRex.EnterpriseServer.Code.Auth;
using TalleRex.EnterpriseServer.Code.Documentation.TaggedItems;
using TalleRex.Providers.Base.Common;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebDavPortal.Dto.Auth;
using TalleRex.Core.WebDavPortal.Server.Mapper;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// esWebDavAuth and esTaggedItems reach their service through their es*Controller.
/// </summary>
public class WebDavAuthAndTaggedItemsTests
{
    [Fact]
    public async Task WebDav_login_hands_the_login_to_the_service_and_returns_its_result()
    {
        var service = new FakeWebDavAuth();
        var login = new WebDavAuthLogin { Login = "user@example.test", Ip = "client" };

        var result = await new esWebDavAuth(service).LoginAsync(login);

        Assert.Same(login, service.LoginData);
        Assert.Equal(WebDavAuthResultCode.Ok, result.Result);
        Assert.Equal(42, result.AccountId);
    }

    [Fact]
    public async Task Restore_code_request_carries_the_channel_and_client_address()
    {
        var service = new FakeWebDavAuth();

        var result = await new esWebDavAuth(service).SendPasswordRestoreCodeAsync("user", UserPasswordRestoreType.SMS, "captcha", "client");

        Assert.Equal(("user", UserPasswordRestoreType.SMS, "captcha", "client"), service.RestoreArgs);
        Assert.True(result.IsLocked);
    }

    [Fact]
    public async Task Tag_added_if_missing_reaches_the_service_with_its_types()
    {
        var service = new FakeTaggedItems();
        var when = new DateTime(2024, 5, 1);

        await new esTaggedItems(service).AddTaggedItemIfNotExistsAsync(3, TagType.Device, 9, LinkedItemType.Note, 11, when, "pc-9");

        Assert.Equal((3, TagType.Device, 9, LinkedItemType.Note, 11, when, "pc-9"), service.Added);
    }

    [Fact]
    public async Task An_organization_user_signs_in_with_its_peer_password_and_the_portal_maps_the_result()
    {
        using var db = new EsDatabase();
        using var scope = db.Scope();
        var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        scope.ServiceProvider.GetRequiredService<IAuthController>().ChangeUserFirstUsernameAndPassword(1, "admin", "Secret#123", "client");
        var org = new ServiceItemsEntity { ItemName = "Acme", CreatedDate = DateTime.UtcNow };
        context.ServiceItems.Add(org);
        context.SaveChanges();
        context.ExchangeAccounts.Add(new ExchangeAccountsEntity { ItemID = org.ItemID, AccountName = "ann", UserPrincipalName = "ann@acme.test", CreatedDate = DateTime.UtcNow, PeerId = 1 });
        context.SaveChanges();

        var result = await new esWebDavAuth(scope.ServiceProvider.GetRequiredService<IWebDavAuthController>())
            .LoginAsync(new WebDavAuthLogin { Login = "ann@acme.test", Password = "Secret#123", Ip = "client" });

        Assert.Equal(WebDavAuthResultCode.Ok, result.Result);
        Assert.Equal(org.ItemID, result.OrgItemId);
        // As the WebDAV portal's sign-in answers its page: no second factor is in use.
        Assert.Equal(TwoFactorProviderUi.None, result.ToAuthResultUi().CurrentTwoFactorProvider);
    }

    private class FakeWebDavAuth : IWebDavAuthController
    {
        public WebDavAuthLogin? LoginData;
        public (string, UserPasswordRestoreType, string, string) RestoreArgs;

        public WebDavAuthResult Login(WebDavAuthLogin data)
        {
            LoginData = data;
            return new WebDavAuthResult { Result = WebDavAuthResultCode.Ok, AccountId = 42 };
        }

        public AuthResultBase<bool> SendPasswordRestoreCode(string username, UserPasswordRestoreType type, string recaptcha, string ip)
        {
            RestoreArgs = (username, type, recaptcha, ip);
            return new AuthResultBase<bool> { IsLocked = true };
        }

        public ExternalAuthResult ExternalLogin(ExternalLoginType type, KeyValue[] args) => new();
        public AuthResultBase<UserPasswordPolicy> GetPasswordPolicy(string username, string code, string recaptcha, string ip) => new();
        public UserPasswordPolicy GetPasswordPolicyForAuthenticatedUser(int itemId) => new();
        public AuthResultBase<ReissueRestoreCodeResult> ReissuePasswordRestoreCode(string username, string code, string recaptcha, string ip) => new();
        public AuthResultBase<RestorePasswordResultCode> RestorePassword(string username, string code, string password, string recaptcha, string ip) => new();
        public AuthResultBase<UserPasswordRestoreTypeAddress[]> GetPasswordRestoreTypes(string username, string recaptcha, string ip) => new();
        public string? GenerateChatBeaconIntegrationScriptWebDavPortal(WebDavLoginUserInfo userInfo) => null;
    }

    private class FakeTaggedItems : ITaggedItemsController
    {
        public (int, TagType, int, LinkedItemType, int, DateTime, string) Added;

        public void AddTaggedItemIfNotExists(int userId, TagType tagType, int tagTypeId, LinkedItemType linkedItemType, int linkedItemId, DateTime createdDate, string tagTypeName)
            => Added = (userId, tagType, tagTypeId, linkedItemType, linkedItemId, createdDate, tagTypeName);

        public void DeleteTaggedItemsByLinkedItemIdAndLinkedItemType(int linkedItemId, int linkedItemType) { }
        public void AddTaggedItem(int userId, int tagType, int tagTypeId, int linkedItemType, int linkedItemId, DateTime createdDate, string tagTypeName) { }
        public TaggedItem[] GetTaggedItemsByLinkedItemIdAndLinkedItemType(int linkedItemId, LinkedItemType linkedItemType) => [];
        public void DeleteTaggedItems(TagType tagType, int tagTypeId, LinkedItemType linkedItemType, int linkedItemId) { }
        public Task<TagItemModel[]> GetAncestorsPeersTags(int userId) => Task.FromResult(Array.Empty<TagItemModel>());
    }
}
