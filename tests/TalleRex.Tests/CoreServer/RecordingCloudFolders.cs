using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.HostedSolution.CynedexCloudFolders;
using TalleRex.Providers.Base.Web;

namespace TalleRex.Tests.CoreServer;

/// <summary>
/// A cloud-folders provider that Core.Server makes from the Settings header (by type name, one per
/// request) and that keeps the rules it is given, so a test sees what reached the provider.
/// </summary>
public class RecordingCloudFolders : HostingServiceProviderBase, ICynedexCloudFolders
{
	public static readonly Dictionary<string, WebDavFolderRule[]> Rules = new();

	private static string Key(string organizationId, string folder, string storageDomain) => $"{organizationId}/{folder}@{storageDomain}";

	public override bool IsInstalled() => true;

	public bool SetFolderWebDavRules(string organizationId, string folder, string storageDomain, WebDavFolderRule[] rules)
	{
		Rules[Key(organizationId, folder, storageDomain)] = rules;
		return true;
	}

	public WebDavFolderRule[] GetFolderWebDavRules(string organizationId, string folder, string storageDomain) =>
		Rules.GetValueOrDefault(Key(organizationId, folder, storageDomain)) ?? [];

	public void DeleteAllWebDavRules(string organizationId, string folder, string storageDomain) => Rules.Remove(Key(organizationId, folder, storageDomain));

	public bool CheckFileServicesInstallation() => true;

	public void MoveFolder(string oldPath, string newPath) { }

	public bool SiteExists(string siteId) => siteId == "webdav";

	public bool VirtualDirectoryExists(string siteId, string directory) => SiteExists(siteId);

	public void DeleteVirtualDirectory(string siteId, string directory) { }
}
