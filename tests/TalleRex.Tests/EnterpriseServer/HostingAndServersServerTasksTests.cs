using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Text;
using FubarDev.FtpServer;
using FubarDev.FtpServer.FileSystem.DotNet;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.Files;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// The scheduled task kinds of "Hosting and servers" that work on a server: a space's files zipped, unzipped and sent
/// to an FTP server, and a command run, through Core.Server on loopback with the Unix OS provider on a temporary
/// folder, each saved and run as the add-schedule page and "run now" do (<see cref="ScheduledTaskRun"/>).
/// </summary>
public class HostingAndServersServerTasksTests : IAsyncLifetime
{
    private const string Password = "hosting-s3cret";
    private readonly string _usersHome = Directory.CreateTempSubdirectory("hosting-tasks-").FullName;
    private WebApplication _core = null!;
    private string _url = null!;

    public async Task InitializeAsync()
    {
        _core = TalleRex.Core.Server.Program.CreateApp(["--applicationName=TalleRex.Core.Server", "--urls", "http://127.0.0.1:0", "--Security:Password=" + Password]);
        await _core.StartAsync();
        _url = _core.Urls.First() + "/";
    }

    public async Task DisposeAsync()
    {
        await _core.DisposeAsync();
        Directory.Delete(_usersHome, true);
    }

    /// <summary>Customer alpha with a space on the Unix OS service of server "web01" (this Core.Server) and the administrator's space.</summary>
    private (int Alpha, int Space, int AdminSpace, string Home) Seed(EsDatabase db)
    {
        using var scope = db.Scope(1);
        var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        var alpha = new UsersEntity { OwnerID = 1, Username = "alpha", RoleID = (int)UserRole.User, StatusID = 1 };
        var server = new ServersEntity { ServerName = "web01", ServerUrl = _url, Password = Password };
        context.AddRange(alpha, server);
        context.SaveChanges();
        var provider = context.Providers.Single(p => p.ProviderName == "Unix");
        var service = new ServicesEntity { ServerID = server.ServerID, ProviderID = provider.ProviderID, ServiceName = "OS" };
        var space = new PackagesEntity { UserID = alpha.UserID, PackageName = "Alpha", StatusID = 1, OverrideQuotas = true };
        var admin = new PackagesEntity { UserID = 1, PackageName = "System", StatusID = 1 };
        context.AddRange(service, space, admin);
        context.SaveChanges();
        context.ServiceProperties.Add(new ServicePropertiesEntity { ServiceID = service.ServiceID, PropertyName = "UsersHome", PropertyValue = _usersHome });
        context.PackageServices.Add(new PackageServicesEntity { PackageID = space.PackageID, ServiceID = service.ServiceID });
        context.PackageResources.Add(new PackageResourcesEntity { PackageID = space.PackageID, GroupID = provider.GroupID });
        context.SaveChanges();
        using (var owner = db.Scope(alpha.UserID, UserRole.User))
        {
            var files = owner.ServiceProvider.GetRequiredService<IFilesController>();
            Assert.Equal(0, files.CreateFolder(space.PackageID, "\\site"));
            foreach (var (name, text) in new[] { ("index.html", "<h1>Alpha</h1>"), ("site.css", "h1 { }") })
                Assert.True(files.UpdateFileBinaryContent(space.PackageID, "\\site\\" + name, Encoding.UTF8.GetBytes(text)) >= 0);
        }
        return (alpha.UserID, space.PackageID, admin.PackageID, Directory.GetDirectories(_usersHome).Single());
    }

    [Fact]
    public async Task Zip_files_zips_the_folder_and_unzips_the_archive_into_another()
    {
        using var db = new EsDatabase();
        var (alpha, space, _, home) = Seed(db);
        using var run = new ScheduledTaskRun(db);

        await run.Run(space, "SCHEDULE_TASK_ZIP_FILES", new Dictionary<string, string> { ["FOLDER"] = "\\site", ["ZIP_FILE"] = "\\site.zip", ["IS_UNZIP"] = "False" }, alpha, UserRole.User);
        using (var zip = ZipFile.OpenRead(Path.Combine(home, "site.zip")))
            Assert.Equal(["index.html", "site.css"], zip.Entries.Select(e => e.FullName).Order());

        await run.Run(space, "SCHEDULE_TASK_ZIP_FILES", new Dictionary<string, string> { ["FOLDER"] = "\\copy", ["ZIP_FILE"] = "\\site.zip", ["IS_UNZIP"] = "True" }, alpha, UserRole.User);
        Assert.Equal("<h1>Alpha</h1>", File.ReadAllText(Path.Combine(home, "copy", "index.html")));
    }

    [Fact]
    public async Task Run_system_command_runs_the_executable_on_the_named_server_and_logs_its_output()
    {
        using var db = new EsDatabase();
        var (_, _, admin, _) = Seed(db);
        using var run = new ScheduledTaskRun(db);

        await run.Run(admin, "SCHEDULE_TASK_RUN_SYSTEM_COMMAND", new Dictionary<string, string> { ["SERVER_NAME"] = "web01", ["EXECUTABLE_PATH"] = "/bin/echo", ["EXECUTABLE_PARAMS"] = "hello from web01" });
        await run.Run(admin, "SCHEDULE_TASK_RUN_SYSTEM_COMMAND", new Dictionary<string, string> { ["SERVER_NAME"] = "web99", ["EXECUTABLE_PATH"] = "/bin/echo", ["EXECUTABLE_PARAMS"] = "lost" });

        var log = run.Log("SCHEDULE_TASK_RUN_SYSTEM_COMMAND");
        Assert.Contains("hello from web01", log);
        Assert.Contains("There is no server named \"web99\"", log);
    }

    [Fact]
    public async Task Ftp_files_sends_the_spaces_file_into_the_ftp_servers_folder()
    {
        using var db = new EsDatabase();
        var (alpha, space, _, _) = Seed(db);
        var root = Directory.CreateTempSubdirectory("hosting-ftp-").FullName;
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        var services = new ServiceCollection().AddLogging();
        services.Configure<DotNetFileSystemOptions>(o => o.RootPath = root);
        services.Configure<FtpServerOptions>(o => { o.ServerAddress = "127.0.0.1"; o.Port = port; });
        services.AddFtpServer(ftp => ftp.UseDotNetFileSystem().EnableAnonymousAuthentication());
        await using var provider = services.BuildServiceProvider();
        var host = provider.GetRequiredService<IFtpServerHost>();
        await host.StartAsync(CancellationToken.None);
        using var run = new ScheduledTaskRun(db);
        try
        {
            await run.Run(space, "SCHEDULE_TASK_FTP_FILES", new Dictionary<string, string>
            {
                ["FILE_PATH"] = "\\site\\index.html", ["FTP_SERVER"] = $"127.0.0.1:{port}", ["FTP_USERNAME"] = "anonymous", ["FTP_PASSWORD"] = "alpha@tallerex.test", ["FTP_FOLDER"] = "/backups",
            }, alpha, UserRole.User);
        }
        finally
        {
            await host.StopAsync(CancellationToken.None);
        }

        Assert.Equal("<h1>Alpha</h1>", File.ReadAllText(Path.Combine(root, "backups", "index.html")));
        Directory.Delete(root, true);
    }
}
