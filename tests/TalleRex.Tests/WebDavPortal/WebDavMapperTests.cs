using TalleRex.Core.WebDavPortal.Dto.Auth;
using TalleRex.Core.WebDavPortal.Server.Mapper;
using TalleRex.EnterpriseServer.Base.RegionalData;
using TalleRex.EnterpriseServer.Base.Users;

namespace TalleRex.Tests.WebDavPortal;

/// <summary>The WebDav server's Mapperly mapper (WebDavMapper).</summary>
public class WebDavMapperTests
{
    [Fact]
    public void Login_keeps_credentials_and_provider_and_takes_the_callers_ip()
    {
        var login = new LoginModel { Login = "jane", Password = "pw", TwoFactorProvider = TwoFactorProviderUi.SmsCode };

        var result = WebDavMapper.ToWebDavAuthLogin(login, "client-ip");

        Assert.Equal(("jane", "pw", "client-ip"), (result.Login, result.Password, result.Ip));
        Assert.Equal(TwoFactorProvider.SMS, result.TwoFactorProvider);
    }

    [Fact]
    public void No_countries_give_an_empty_list()
    {
        Assert.Empty(WebDavMapper.ToUi((Country[])null!));
    }
}
