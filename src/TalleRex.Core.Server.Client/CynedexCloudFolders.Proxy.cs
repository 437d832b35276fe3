/*
 * Wraps a remote folder-management service: every method posts its arguments to a route under
 * "CynedexCloudFolders/" and turns the reply into a return value or an exception. Each operation
 * comes in two forms, one that blocks the caller through AsyncHelpers.RunSync and one that awaits
 * the same request. Both forms follow the same path: build the URI with EnviromentHelper.GetUri,
 * send the body through the inherited SendPostRequestAsync, then throw the result's exception if
 * IsSuccess is false. Operations that return data use the generic overload typed to the expected
 * reply; the others use the non-generic overload and return nothing.
 */
using System;
using System.Text.Json;
using System.Threading.Tasks;
using TalleRex.Base.BaseProxy.Base;
using TalleRex.Base.BaseProxy.Helpers;
using TalleRex.Base.BaseProxy.Base.Models;
using System.Data.Common;
using TalleRex.Providers.Base.Web;

namespace TalleRex.Core.Server.Client
{
	/// <summary>
	/// Holds no state of its own; request sending and reply handling come from the ServiceProxy
	/// base class.
	/// </summary>
	public class CynedexCloudFoldersProxy : TalleRex.Base.BaseProxy.Base.ServiceProxy
	{
		/// <summary>
		/// SetFolderWebDavRules client method
		/// </summary>
		public  bool SetFolderWebDavRules(string organizationId , string folder , string storageDomain , TalleRex.Providers.Base.Web.WebDavFolderRule[] rules )
		{
			// RunSync blocks the calling thread until the posted request finishes. The anonymous
			// object's property names come from the parameter names, so renaming a parameter
			// changes the body the service receives.
			var result = TalleRex.Base.BaseProxy.Helpers.AsyncHelpers.RunSync(() => base.SendPostRequestAsync<bool, dynamic>(EnviromentHelper.GetUri("CynedexCloudFolders/SetFolderWebDavRules"), new {organizationId, folder, storageDomain, rules}));
			
			// A failed reply is never returned as false; the caller gets the exception that
			// GetException builds from the result, so false in Data means the service itself
			// answered false.
			if(!result.IsSuccess)
			{
				throw result.GetException();
			}
			// Reached only when IsSuccess is true, so Data is the service's deserialized bool
			// answer.
			return result.Data;
		}

		/// <summary>
		/// SetFolderWebDavRules client method with async/await
		/// </summary>
		public async Task<bool> SetFolderWebDavRulesAsync(string organizationId , string folder , string storageDomain , TalleRex.Providers.Base.Web.WebDavFolderRule[] rules )
		{
			// Sends the same route and body as the blocking version but awaits the task, so the
			// two methods stay interchangeable as long as both are edited together.
			var result = await base.SendPostRequestAsync<bool, dynamic>(EnviromentHelper.GetUri("CynedexCloudFolders/SetFolderWebDavRules"), new {organizationId, folder, storageDomain, rules});
			
			if(!result.IsSuccess)
			{
				throw result.GetException();
			}
			return result.Data;
		}


		/// <summary>
		/// GetFolderWebDavRules client method
		/// </summary>
		public  TalleRex.Providers.Base.Web.WebDavFolderRule[] GetFolderWebDavRules(string organizationId , string folder , string storageDomain )
		{
			// The reply type argument is the rule array, so the service's answer is read as
			// WebDavFolderRule[] instead of a single value.
			var result = TalleRex.Base.BaseProxy.Helpers.AsyncHelpers.RunSync(() => base.SendPostRequestAsync<TalleRex.Providers.Base.Web.WebDavFolderRule[], dynamic>(EnviromentHelper.GetUri("CynedexCloudFolders/GetFolderWebDavRules"), new {organizationId, folder, storageDomain}));
			
			if(!result.IsSuccess)
			{
				throw result.GetException();
			}
			// Returned as received from the result; nothing here replaces it when the service
			// sends back no rules.
			return result.Data;
		}

		/// <summary>
		/// GetFolderWebDavRules client method with async/await
		/// </summary>
		public async Task<TalleRex.Providers.Base.Web.WebDavFolderRule[]> GetFolderWebDavRulesAsync(string organizationId , string folder , string storageDomain )
		{
			var result = await base.SendPostRequestAsync<TalleRex.Providers.Base.Web.WebDavFolderRule[], dynamic>(EnviromentHelper.GetUri("CynedexCloudFolders/GetFolderWebDavRules"), new {organizationId, folder, storageDomain});
			
			if(!result.IsSuccess)
			{
				throw result.GetException();
			}
			return result.Data;
		}


		/// <summary>
		/// CheckFileServicesInstallation client method
		/// </summary>
		public  bool CheckFileServicesInstallation()
		{
			// The check takes no arguments, so an empty anonymous object is posted as the body.
			var result = TalleRex.Base.BaseProxy.Helpers.AsyncHelpers.RunSync(() => base.SendPostRequestAsync<bool, dynamic>(EnviromentHelper.GetUri("CynedexCloudFolders/CheckFileServicesInstallation"), new {}));
			
			if(!result.IsSuccess)
			{
				throw result.GetException();
			}
			return result.Data;
		}

		/// <summary>
		/// CheckFileServicesInstallation client method with async/await
		/// </summary>
		public async Task<bool> CheckFileServicesInstallationAsync()
		{
			var result = await base.SendPostRequestAsync<bool, dynamic>(EnviromentHelper.GetUri("CynedexCloudFolders/CheckFileServicesInstallation"), new {});
			
			if(!result.IsSuccess)
			{
				throw result.GetException();
			}
			return result.Data;
		}


		/// <summary>
		/// MoveFolder client method
		/// </summary>
		public  void MoveFolder(string oldPath , string newPath )
		{
			// Uses the non-generic overload because the move returns no value; only success or
			// failure is inspected.
			var result = TalleRex.Base.BaseProxy.Helpers.AsyncHelpers.RunSync(() => base.SendPostRequestAsync(EnviromentHelper.GetUri("CynedexCloudFolders/MoveFolder"), new {oldPath, newPath}));
			
			if(!result.IsSuccess)
			{
				// With no return value, this throw is the only way a failed move reaches the
				// caller.
				throw result.GetException();
			}
		}

		/// <summary>
		/// MoveFolder client method with async/await
		/// </summary>
		public async Task MoveFolderAsync(string oldPath , string newPath )
		{
			var result = await base.SendPostRequestAsync(EnviromentHelper.GetUri("CynedexCloudFolders/MoveFolder"), new {oldPath, newPath});
			
			if(!result.IsSuccess)
			{
				throw result.GetException();
			}
		}


		/// <summary>
		/// SiteExists client method
		/// </summary>
		public  bool SiteExists(string siteId )
		{
			// Unlike the other operations, siteId is passed directly as the body instead of inside
			// an anonymous object, so the service receives the bare string value rather than a
			// named property.
			var result = TalleRex.Base.BaseProxy.Helpers.AsyncHelpers.RunSync(() => base.SendPostRequestAsync<bool, dynamic>(EnviromentHelper.GetUri("CynedexCloudFolders/SiteExists"), siteId));
			
			if(!result.IsSuccess)
			{
				throw result.GetException();
			}
			return result.Data;
		}

		/// <summary>
		/// SiteExists client method with async/await
		/// </summary>
		public async Task<bool> SiteExistsAsync(string siteId )
		{
			// Keeps the same bare-string body as the blocking SiteExists, so both forms send
			// identical requests.
			var result = await base.SendPostRequestAsync<bool, dynamic>(EnviromentHelper.GetUri("CynedexCloudFolders/SiteExists"), siteId);
			
			if(!result.IsSuccess)
			{
				throw result.GetException();
			}
			return result.Data;
		}


		/// <summary>
		/// VirtualDirectoryExists client method
		/// </summary>
		public  bool VirtualDirectoryExists(string siteId , string directory )
		{
			// The site and directory travel together as named properties siteId and directory.
			var result = TalleRex.Base.BaseProxy.Helpers.AsyncHelpers.RunSync(() => base.SendPostRequestAsync<bool, dynamic>(EnviromentHelper.GetUri("CynedexCloudFolders/VirtualDirectoryExists"), new {siteId, directory}));
			
			if(!result.IsSuccess)
			{
				throw result.GetException();
			}
			return result.Data;
		}

		/// <summary>
		/// VirtualDirectoryExists client method with async/await
		/// </summary>
		public async Task<bool> VirtualDirectoryExistsAsync(string siteId , string directory )
		{
			var result = await base.SendPostRequestAsync<bool, dynamic>(EnviromentHelper.GetUri("CynedexCloudFolders/VirtualDirectoryExists"), new {siteId, directory});
			
			if(!result.IsSuccess)
			{
				throw result.GetException();
			}
			return result.Data;
		}


		/// <summary>
		/// DeleteVirtualDirectory client method
		/// </summary>
		public  void DeleteVirtualDirectory(string siteId , string directory )
		{
			// The call returns nothing on success, so completing without an exception is the only
			// sign that the delete went through.
			var result = TalleRex.Base.BaseProxy.Helpers.AsyncHelpers.RunSync(() => base.SendPostRequestAsync(EnviromentHelper.GetUri("CynedexCloudFolders/DeleteVirtualDirectory"), new {siteId, directory}));
			
			if(!result.IsSuccess)
			{
				throw result.GetException();
			}
		}

		/// <summary>
		/// DeleteVirtualDirectory client method with async/await
		/// </summary>
		public async Task DeleteVirtualDirectoryAsync(string siteId , string directory )
		{
			var result = await base.SendPostRequestAsync(EnviromentHelper.GetUri("CynedexCloudFolders/DeleteVirtualDirectory"), new {siteId, directory});
			
			if(!result.IsSuccess)
			{
				throw result.GetException();
			}
		}


		/// <summary>
		/// DeleteAllWebDavRules client method
		/// </summary>
		public  void DeleteAllWebDavRules(string organizationId , string folder , string storageDomain )
		{
			// Identifies the rule set by organization, folder and storage domain, the same three
			// values that GetFolderWebDavRules takes.
			var result = TalleRex.Base.BaseProxy.Helpers.AsyncHelpers.RunSync(() => base.SendPostRequestAsync(EnviromentHelper.GetUri("CynedexCloudFolders/DeleteAllWebDavRules"), new {organizationId, folder, storageDomain}));
			
			if(!result.IsSuccess)
			{
				throw result.GetException();
			}
		}

		/// <summary>
		/// DeleteAllWebDavRules client method with async/await
		/// </summary>
		public async Task DeleteAllWebDavRulesAsync(string organizationId , string folder , string storageDomain )
		{
			// Awaits the same non-generic request as the blocking DeleteAllWebDavRules, and a
			// failed reply surfaces as a thrown exception.
			var result = await base.SendPostRequestAsync(EnviromentHelper.GetUri("CynedexCloudFolders/DeleteAllWebDavRules"), new {organizationId, folder, storageDomain});
			
			if(!result.IsSuccess)
			{
				throw result.GetException();
			}
		}

	}
}
