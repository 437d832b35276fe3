using System;
using System.Threading.Tasks;
using TalleRex.Providers.Base.Core;

namespace TalleRex.Core.WebPortal.Server.Helpers;

/// <summary>
/// The portal's deployment as an Azure App Service: App Service gives the sites it runs their name
/// (<c>WEBSITE_SITE_NAME</c>) and their plan's SKU (<c>WEBSITE_SKU</c>) in the environment. An update of such a
/// deployment comes from the product's release source, which is not reached from here (README).
/// </summary>
public sealed class AzureDeploy
{
    public static AzureDeploy Instance { get; } = new();

    public string? AppPlan => Environment.GetEnvironmentVariable("WEBSITE_SKU");

    public bool IsAzure() => !string.IsNullOrEmpty(Environment.GetEnvironmentVariable("WEBSITE_SITE_NAME"));

    public Task UpdateAsync(ServerTypes serverType) =>
        throw new InvalidOperationException($"An update of the {serverType} deployment comes from the release source, which is not configured.");
}
