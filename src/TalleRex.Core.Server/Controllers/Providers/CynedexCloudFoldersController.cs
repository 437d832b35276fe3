/*
 * Exposes cloud-folder operations over HTTP. Each action takes its arguments from a POST request,
 * passes them unchanged to the provider and returns the provider's result, or nothing for void
 * actions. The provider is fetched on the first action call and cached for later calls on the same
 * controller instance.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Providers.Base;
using TalleRex.Providers.Base.HostedSolution.CynedexCloudFolders;
using TalleRex.Providers.Base.Web;
using NodaTime;

namespace TalleRex.Core.Server.Controllers.Providers
{
	/// <summary>
	/// Each action is reached at the controller name without its Controller suffix plus the method
	/// name, for example CynedexCloudFolders/MoveFolder, and needs an authenticated caller.
	/// </summary>
	[Route("[controller]/[action]")]
	[Authorize]
	public class CynedexCloudFoldersController : ApiControllerBase
	{
		private ICynedexCloudFolders _provider;
		public CynedexCloudFoldersController(IServiceProvider serviceProvider)
			: base(serviceProvider)
		{ }

		/// <summary>
		/// GetProvider runs only while _provider is still null, so a null result makes the next
		/// access call it again.
		/// </summary>
		private ICynedexCloudFolders Provider => _provider ?? (_provider = GetProvider<ICynedexCloudFolders>());

		[HttpPost]
		public bool SetFolderWebDavRules(string organizationId, string folder, string storageDomain, WebDavFolderRule[] rules) => Provider.SetFolderWebDavRules(organizationId, folder, storageDomain, rules);

	[HttpPost]
	public WebDavFolderRule[] GetFolderWebDavRules(string organizationId, string folder, string storageDomain) => Provider.GetFolderWebDavRules(organizationId, folder, storageDomain);

	[HttpPost]
	public bool CheckFileServicesInstallation() => Provider.CheckFileServicesInstallation();

		[HttpPost]
		public void MoveFolder(string oldPath, string newPath) => Provider.MoveFolder(oldPath, newPath);

		[HttpPost]
		public bool SiteExists(string siteId) => Provider.SiteExists(siteId);

		[HttpPost]
		public bool VirtualDirectoryExists(string siteId, string directory) => Provider.VirtualDirectoryExists(siteId, directory);

		[HttpPost]
		public void DeleteVirtualDirectory(string siteId, string directory) => Provider.DeleteVirtualDirectory(siteId, directory);

	[HttpPost]
	public void DeleteAllWebDavRules(string organizationId, string folder, string storageDomain) => Provider.DeleteAllWebDavRules(organizationId, folder, storageDomain);
}
}
