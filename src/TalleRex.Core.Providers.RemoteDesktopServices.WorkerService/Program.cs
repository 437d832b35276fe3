using System.Runtime.Versioning;

namespace TalleRex.Core.Providers.RemoteDesktopServices.WorkerService;

public class Program
{
    [SupportedOSPlatform("windows")]
    public static void Main(string[] args)
    {
        Microsoft.Extensions.Hosting.HostApplicationBuilder builder = Microsoft.Extensions.Hosting.Host.CreateApplicationBuilder(args);
        // Logs go to a custom "TalleRex" event log under this source. Creating the source normally
        // needs administrator rights the first time.
        builder.Logging.AddEventLog(config =>
        {
            config.LogName = "TalleRex";
            config.SourceName = "TalleRex RDS Worker";
        });
        // The service name here must match the name the service is installed under, so the host
        // can report its status to the service control manager.
        builder.Services.AddWindowsService(options =>
        {
            options.ServiceName = "TalleRex RDS Worker";
        });
        builder.Services.AddHostedService<Worker>();

        Microsoft.Extensions.Hosting.IHost host = builder.Build();
        host.Run();
    }
}
