using TalleRex.EnterpriseServer.ClientBuiltin;
using TalleRex.EnterpriseServer.Code.Files;
using TalleRex.EnterpriseServer.Code.MailServers;
using TalleRex.Providers.Base.Mail;
using static TalleRex.Tests.EnterpriseServer.SystemSettingsTests;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>esMailServers and esFiles reach their services through their es*Controller.</summary>
public class EsMailFilesTests
{
    [Fact]
    public async Task Mail_accounts_of_a_package_come_back_as_an_array_of_the_services_list()
    {
        var account = new MailAccount { Name = "info@example.com" };
        var mail = Recorder<IMailServerController>.Create(new List<MailAccount> { account });

        var accounts = await new esMailServers(mail).GetMailAccountsAsync(4, true);

        Assert.Same(account, Assert.Single(accounts));
        var call = Assert.Single(((Recorder<IMailServerController>)(object)mail).Calls);
        Assert.Equal("GetMailAccounts", call.Name);
        Assert.Equal(new object?[] { 4, true }, call.Args);
    }

    [Fact]
    public async Task Zip_task_hands_the_files_and_archive_to_the_files_service()
    {
        var files = Recorder<IFilesController>.Create(null);
        string[] paths = ["a.txt", "b.txt"];

        await new esFiles(files).ZipFilesTaskAsync(3, paths, "\\out.zip");

        var call = Assert.Single(((Recorder<IFilesController>)(object)files).Calls);
        Assert.Equal("ZipFilesTask", call.Name);
        Assert.Equal(new object?[] { 3, paths, "\\out.zip" }, call.Args);
    }
}
