using TalleRex.Base.Extensions;
using TalleRex.Base.OS;
using TalleRex.Providers.Base.Core;

namespace TalleRex.Tests.Providers;

public class BaseOsServerTests
{
    [Theory]
    [InlineData("8.0.0.0", "8.0.0")]
    [InlineData("8.0.0.3", "8.0.0.3")]
    [InlineData("8.0", "8.0")]
    [InlineData("not a version", "not a version")]
    public void Short_version_drops_only_a_zero_revision(string stored, string shown)
    {
        Assert.Equal(shown, Server.ToShortVersion(stored));
    }

    [Fact]
    public void On_dotnet_core_only_the_http_family_is_available()
    {
        var available = Server.AvailableBindings;

        Assert.Equal(Bindings.Http | Bindings.Https | Bindings.JsonBinding | Bindings.WebApi | Bindings.UnsafeHttpBinding
            | Bindings.UnsafeHttpsBinding | Bindings.UseTestHttp, available);
        Assert.Equal(Bindings.None, available & (Bindings.WcfBinding | Bindings.WindowsAuthentication));
    }

    [Theory]
    [InlineData("6.3.9600", true, WindowsVersions.Windows2012R2)]
    [InlineData("10.0.14393", true, WindowsVersions.Windows2016)]
    [InlineData("10.0.17763", true, WindowsVersions.WindowsServer2019)]
    [InlineData("10.0.20348", true, WindowsVersions.Windows2022)]
    [InlineData("10.0.19045", false, WindowsVersions.Windows10)]
    [InlineData("10.0.22631", false, WindowsVersions.Windows11)]
    [InlineData("6.1.7601", true, WindowsVersions.Unknown)]
    public void Kernel_version_and_edition_give_the_windows_release(string kernel, bool server, WindowsVersions release)
    {
#pragma warning disable CA1416 // a pure mapping, callable anywhere
        Assert.Equal(release, WindowsOperatingSystem.ToWindowsVersion(Version.Parse(kernel), server));
#pragma warning restore CA1416
    }

    [Fact]
    public void Several_roles_are_named_together()
    {
        Assert.Equal("Server+Portal", (ServerTypes.Server | ServerTypes.Portal | ServerTypes.Combined).Name());
        Assert.Equal("TalleRex Portal", ServerTypes.Portal.DisplayName());
    }
}
