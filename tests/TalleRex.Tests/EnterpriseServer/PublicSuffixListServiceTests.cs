using Microsoft.Extensions.DependencyInjection;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.DnsServers.External;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>The domain policy's local public suffixes and who may sync the list.</summary>
public class PublicSuffixListServiceTests
{
    [Fact]
    public async Task Local_additions_must_be_plain_suffixes_and_only_an_administrator_syncs()
    {
        using var db = new EsDatabase();
        using (var scope = db.Scope(1))
        {
            var list = scope.ServiceProvider.GetRequiredService<IPublicSuffixList>();
            var problems = list.ValidatePublicSuffixLocalAdditions("ok.example\n*.bad\n!except.example\nsingle\n// a comment\nbücher.example, bad..name");
            Assert.Equal(["*.bad", "!except.example", "single", "bad..name"], problems);
            Assert.True(list.GetPublicSuffixListInfo().CanSync);
        }
        using (var scope = db.Scope(2, UserRole.User))
        {
            var list = scope.ServiceProvider.GetRequiredService<IPublicSuffixList>();
            Assert.False(list.GetPublicSuffixListInfo().CanSync);
            await Assert.ThrowsAsync<UnauthorizedAccessException>(list.SyncPublicSuffixList);
        }
    }
}
