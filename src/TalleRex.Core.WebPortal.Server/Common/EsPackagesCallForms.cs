using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.EnterpriseServer.ClientBuiltin;

namespace TalleRex.Core.WebPortal.Server.Common;

/// <summary>
/// The form in which PackageController (Add hosting space) calls <see cref="esPackages.AddPackageWithResourcesAsync"/>:
/// the space is named after the chosen plan and the web site takes the host header. Its hostWebSite, siteName and
/// createFullSite name site options that the Enterprise Server's call doesn't take; the page sends none of them (false,
/// null, false), and it creates no FTP or mail account.
/// </summary>
public static class EsPackagesCallForms
{
    public static Task<PackageResult> AddPackageWithResourcesAsync(this esPackages packages, int userId, int planId, string planName,
        int statusId, bool sendLetter, bool createDefaultResources, string domainName, bool createNewWebSite, bool hostWebSite,
        string siteName, bool createFullSite, string hostHeader) =>
        packages.AddPackageWithResourcesAsync(userId, planId, planName, statusId, sendLetter, createDefaultResources, domainName,
            createNewWebSite, createFtpAccount: false, ftpAccountName: null!, createMailAccount: false, hostName: hostHeader);
}
