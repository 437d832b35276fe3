using System.Net;
using System.Text;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using NodaTime;
using TalleRex.Base.BaseProxy.Base.Models;
using TalleRex.Core.Providers.MicrosoftOnline;
using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline.RunspacesHelpers;
using TalleRex.Core.Providers.MicrosoftOnline.SecurityCompliance;
using TalleRex.Core.Providers.MicrosoftOnline.TeamsRunspacesHelpers;
using TalleRex.Core.Server.Controllers.Providers;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

namespace TalleRex.Tests.CoreServer;

/// <summary>
/// Defender device packages: Core.Server's controller runs the Microsoft Online provider, whose Defender for
/// Endpoint client is answered by a stand-in handler; then the severity and critical-level rules.
/// </summary>
public class DefenderPackagesTests
{
    // Answers the token endpoint with a token and each Defender read by its path.
    private sealed class FakeDefender(Dictionary<string, string> answers) : HttpMessageHandler, IHttpClientFactory
    {
        public HttpClient CreateClient(string name) => new(this, disposeHandler: false);

        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var url = request.RequestUri!.AbsoluteUri;
            var body = url.StartsWith("https://login.microsoftonline.com/")
                ? "{\"access_token\":\"t\",\"expires_in\":3600}"
                : answers.First(a => Uri.UnescapeDataString(request.RequestUri.PathAndQuery).StartsWith("/api/" + a.Key)).Value;
            return Task.FromResult(new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent(body, Encoding.UTF8, "application/json") });
        }
    }

    [Fact]
    public async Task GetDefenderDevicePackages_PackagesTheTenantsDevices_AndMarksTheOutdatedBuild()
    {
        var defender = new FakeDefender(new()
        {
            ["machines/baselineComplianceAssessmentByMachine"] = "{\"value\":[{\"deviceId\":\"m2\",\"configurationId\":\"scid-10\",\"profileId\":\"cis\",\"isApplicable\":true,\"isCompliant\":false}]}",
            ["machines"] = "{\"value\":[" +
                "{\"id\":\"m1\",\"computerDnsName\":\"pc1\",\"osPlatform\":\"Windows11\",\"osBuild\":26200,\"onboardingStatus\":\"Onboarded\"}," +
                "{\"id\":\"m2\",\"computerDnsName\":\"pc2\",\"osPlatform\":\"Windows10\",\"osBuild\":19044,\"onboardingStatus\":\"Onboarded\"}]}",
            ["vulnerabilities/machinesVulnerabilities"] = "{\"value\":[{\"machineId\":\"m1\",\"cveId\":\"CVE-1\",\"productName\":\"chrome\",\"productVendor\":\"google\",\"fixingKbId\":null,\"severity\":\"Critical\"}]}",
            ["alerts"] = "{\"value\":[{\"machineId\":\"m1\",\"status\":\"New\"}]}"
        });
        var services = new ServiceCollection()
            .AddMemoryCache()
            .AddSingleton<IClock>(SystemClock.Instance)
            .AddSingleton<IHttpClientFactory>(defender)
            .AddSingleton<EoRunspaceCache>().AddSingleton<TeamsRunspaceCache>().AddSingleton<IppsRunspaceCache>()
            .AddTransient<MicrosoftOnlineServices>()
            .BuildServiceProvider();
        var controller = new MicrosoftOnlineServicesController(services)
        {
            ControllerContext = new ControllerContext { HttpContext = new DefaultHttpContext { RequestServices = services } }
        };
        controller.Request.Headers["Settings"] = JsonConvert.SerializeObject(new ServiceProviderSettingsSoapHeader
        {
            Settings = [$"ProviderType={typeof(MicrosoftOnlineServices).AssemblyQualifiedName}", "TalleRexTenantApplicationClientId=app", "TalleRexTenantApplicationClientSecret=secret"]
        });

        var packages = await controller.GetDefenderDevicePackages(new OrganizationO365Settings { TenantId = Guid.NewGuid() });

        var (pc1, pc2) = (packages.Packages.Single(p => p.MachineDetails.Id == "m1"), packages.Packages.Single(p => p.MachineDetails.Id == "m2"));
        Assert.Equal(2, packages.Packages.Count);
        Assert.False(packages.HasMachinesFromApi);
        Assert.DoesNotContain(OperatingSystemVersions.OutdatedOperatingSystemMachineTag, pc1.MachineDetails.MachineTags);
        Assert.Contains(OperatingSystemVersions.OutdatedOperatingSystemMachineTag, pc2.MachineDetails.MachineTags);
        Assert.Equal((true, true, "chrome", DefenderMachineSeverity.High), (pc1.HasActiveAlerts, pc1.SecurityCriticalUpdateAvailable, pc1.ExposedCriticalSoftware.Single().Name, pc1.MachineDetails.Severity));
        Assert.Equal((false, true, "scid-10", DefenderMachineSeverity.Medium), (pc2.HasActiveAlerts, pc2.SecurityBaselineMissing, pc2.SecurityBaselineMissingDevice.Single().Id, pc2.MachineDetails.Severity));
    }

    [Fact]
    public void FillSeverity_TheWorstFindingDecides()
    {
        DefenderMachineSeverity Severity(DefenderMachineDetail d) { d.FillSeverity(); return d.Severity; }

        Assert.Equal(DefenderMachineSeverity.Critical, Severity(new() { CriticalLevel = 1, OtherUpdates = 3 }));
        Assert.Equal(DefenderMachineSeverity.High, Severity(new() { CriticalLevel = 2 }));
        Assert.Equal(DefenderMachineSeverity.High, Severity(new() { ExposedCriticalSoftwareInfo = ["google-chrome"], MachineTags = [OperatingSystemVersions.OutdatedOperatingSystemMachineTag] }));
        Assert.Equal(DefenderMachineSeverity.Medium, Severity(new() { MachineTags = [OperatingSystemVersions.OutdatedOperatingSystemMachineTag] }));
        Assert.Equal(DefenderMachineSeverity.Medium, Severity(new() { SecurityPatchesProviderUpdates = 1 }));
        Assert.Equal(DefenderMachineSeverity.Low, Severity(new() { ReliabilityUpdates = 2, SecurityPatchesProviderUpdates = 0 }));
        Assert.Equal(DefenderMachineSeverity.None, Severity(new() { ExposedCriticalSoftwareInfo = [], NoPatchUpdates = 0 }));
    }

    [Fact]
    public void CriticalLevels_ComeFromTheCollectorOfTheSameOrganization_AndTheVersionTableDecidesTheOutdatedTag()
    {
        var table = OperatingSystemVersions.Parse("Platform,Build,Release,EndOfServicing\nWindows11,22631,23H2,2026-11-10\nWindows11,26200,25H2,2099-01-01");
        var stale = OperatingSystemVersions.OutdatedOperatingSystemMachineTag;
        var collection = new DefenderDevicePackageCollection
        {
            Packages =
            [
                new() { MachineDetails = new() { Id = "a", OsPlatform = "Windows11", OsBuildId = 26200, MachineTags = [stale, "vip"] } },
                new() { MachineDetails = new() { Id = "b", OsPlatform = "Windows11", OsBuildId = 22000 } },
                new() { MachineDetails = new() { Id = "c", OsPlatform = "Linux", OsBuildId = 1 } }
            ]
        };
        var external = new Dictionary<string, ExternalMdeMachine>(StringComparer.OrdinalIgnoreCase)
        {
            ["A"] = new() { Id = "A", CriticalLevel = 1, OrganizationId = "org1" },
            ["b"] = new() { Id = "b", CriticalLevel = 2, OrganizationId = "org2" },
            ["x"] = new() { Id = "x", CriticalLevel = 2, OsPlatform = "Windows10", MachineTags = [stale] }
        };

        MicrosoftOnlineServices.ApplyExternalMachinesCriticalLevels(collection, table, external, "org1");

        var (a, b, c) = (collection.Packages[0].MachineDetails, collection.Packages[1].MachineDetails, collection.Packages[2].MachineDetails);
        Assert.Equal(1, a.CriticalLevel);
        Assert.Equal(["vip"], a.MachineTags);
        Assert.Null(b.CriticalLevel);
        Assert.Equal([stale], b.MachineTags);
        Assert.Empty(c.MachineTags);
        Assert.True(table.IsOutdated("Windows11", 22631, new DateTime(2026, 11, 11)));
        Assert.False(table.IsOutdated("Windows11", 22631, new DateTime(2026, 11, 10)));

        var onlyExternal = DefenderDevicePackage.FromExternalMachine(external["x"]);
        Assert.Equal(((int?)2, DefenderMachineSeverity.High), (onlyExternal.MachineDetails.CriticalLevel, onlyExternal.MachineDetails.Severity));
        Assert.Empty(onlyExternal.MachineDetails.MachineTags);
    }
}
