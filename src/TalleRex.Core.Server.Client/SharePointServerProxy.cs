/*
 * Wraps a fixed set of SharePoint server operations (virtual server extend, unextend, backup and
 * restore, temp-file chunk transfer, web part packages, users and groups) as HTTP POST calls
 * relative to the environment's base address. Each operation comes as a blocking method and an
 * awaitable Async twin that post the same body to the same "SharePointServer/..." path. Both twins
 * share one shape: build the URI with EnviromentHelper.GetUri, post, then throw
 * response.GetException() when IsSuccess is false. Operations with a result return response.Data;
 * the others return nothing. The proxy keeps no state of its own beyond what ServiceProxy
 * supplies.
 */
using System;
using System.Threading.Tasks;
using TalleRex.Base.BaseProxy.Helpers;
using TalleRex.Providers.Base.OS;
using TalleRex.Providers.Base.SharePoint;

namespace TalleRex.Core.Server.Client
{
	/// <summary>
	/// Every public method here posts through the inherited SendPostRequestAsync and
	/// EnviromentHelper, so the target host and transport behaviour come from ServiceProxy, not
	/// from this class.
	/// </summary>
	public class SharePointServerProxy : TalleRex.Base.BaseProxy.Base.ServiceProxy
	{
		/// <summary>
		/// Posts the whole SharePointSite object as the request body and returns nothing on
		/// success.
		/// </summary>
		public void ExtendVirtualServer(SharePointSite site)
		{
			// AsyncHelpers.RunSync takes a lambda, so the request is started inside it rather than
			// awaited; this is the only difference from ExtendVirtualServerAsync.
			var response = AsyncHelpers.RunSync(() => this.SendPostRequestAsync
				(
				this.EnviromentHelper.GetUri("SharePointServer/ExtendVirtualServer"),
				site
				));

			// A failed response is surfaced as whatever exception GetException builds, so callers
			// see server-side failures as exceptions rather than as a return value.
			if(!response.IsSuccess)
				throw response.GetException();
		}

		/// <summary>
		/// Same path and body as ExtendVirtualServer; the check below runs after the await, so the
		/// failure is thrown into the returned Task.
		/// </summary>
		public async Task ExtendVirtualServerAsync(SharePointSite site)
		{
			var response = await this.SendPostRequestAsync
				(
				this.EnviromentHelper.GetUri("SharePointServer/ExtendVirtualServer"),
				site
				);

			if (!response.IsSuccess)
				throw response.GetException();
		}

		/// <summary>
		/// The two parameters are sent together as one anonymous object, not as separate values.
		/// </summary>
		public void UnextendVirtualServer(string url, bool deleteContent)
		{
			// The anonymous object's property names are taken from the parameter names, so
			// renaming url or deleteContent also renames the properties that are posted.
			var response = AsyncHelpers.RunSync(() => this.SendPostRequestAsync
				(
				this.EnviromentHelper.GetUri("SharePointServer/UnextendVirtualServer"),
				new
				{
					url,
					deleteContent
				}
				));

			if (!response.IsSuccess)
				throw response.GetException();
		}

		/// <summary>
		/// Awaitable twin of UnextendVirtualServer with an identical body, so any change to the
		/// posted shape has to be made in both.
		/// </summary>
		public async Task UnextendVirtualServerAsync(string url, bool deleteContent)
		{
			var response = await this.SendPostRequestAsync
				(
				this.EnviromentHelper.GetUri("SharePointServer/UnextendVirtualServer"),
				new
				{
					url,
					deleteContent
				}
				);

			if (!response.IsSuccess)
				throw response.GetException();
		}

		/// <summary>
		/// Uses the generic overload with string as the result type, so the server's payload is
		/// read as a string and returned after the success check.
		/// </summary>
		public string BackupVirtualServer(string url, string fileName, bool zipBackup)
		{
			// The second type argument is object because the body is an anonymous type that cannot
			// be named here.
			var response = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<string, object>
				(
				this.EnviromentHelper.GetUri("SharePointServer/BackupVirtualServer"),
				new
				{
					url,
					fileName,
					zipBackup
				}
				));

			if (!response.IsSuccess)
				throw response.GetException();

			// Data is returned only when IsSuccess was true; a failed call never reaches this
			// line.
			return response.Data;
		}

		/// <summary>
		/// Awaitable twin of BackupVirtualServer; it returns the same string Data on success.
		/// </summary>
		public async Task<string> BackupVirtualServerAsync(string url, string fileName, bool zipBackup)
		{
			var response = await this.SendPostRequestAsync<string, object>
				(
				this.EnviromentHelper.GetUri("SharePointServer/BackupVirtualServer"),
				new
				{
					url,
					fileName,
					zipBackup
				}
				);

			if (!response.IsSuccess)
				throw response.GetException();

			return response.Data;
		}

		/// <summary>
		/// Posts url and fileName together and returns nothing; the fileName is passed through
		/// unchanged for the server to resolve.
		/// </summary>
		public void RestoreVirtualServer(string url, string fileName)
		{
			var response = AsyncHelpers.RunSync(() => this.SendPostRequestAsync
				(
				this.EnviromentHelper.GetUri("SharePointServer/RestoreVirtualServer"),
				new
				{
					url,
					fileName
				}
				));

			if (!response.IsSuccess)
				throw response.GetException();
		}

		public async Task RestoreVirtualServerAsync(string url, string fileName)
		{
			var response = await this.SendPostRequestAsync
				(
				this.EnviromentHelper.GetUri("SharePointServer/RestoreVirtualServer"),
				new
				{
					url,
					fileName
				}
				);

			if (!response.IsSuccess)
				throw response.GetException();
		}

		/// <summary>
		/// Reads one slice of a file: the server gets path, a long offset and an int length, and
		/// the returned byte array is whatever Data holds. A caller reading a whole file would call
		/// this repeatedly, adding the length of each returned array to offset, for example offsets
		/// 0, 65536, 131072 with length 65536.
		/// </summary>
		public byte[] GetTempFileBinaryChunk(string path, long offset, int length)
		{
			// The byte[] result type makes the overload read the response payload as a byte array
			// rather than a string.
			var response = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<byte[], object>
				(
				this.EnviromentHelper.GetUri("SharePointServer/GetTempFileBinaryChunk"),
				new
				{
					path,
					offset,
					length
				}
				));

			if (!response.IsSuccess)
				throw response.GetException();

			return response.Data;
		}

		/// <summary>
		/// Awaitable twin of GetTempFileBinaryChunk with the same body fields and result type.
		/// </summary>
		public async Task<byte[]> GetTempFileBinaryChunkAsync(string path, long offset, int length)
		{
			var response = await this.SendPostRequestAsync<byte[], object>
				(
				this.EnviromentHelper.GetUri("SharePointServer/GetTempFileBinaryChunk"),
				new
				{
					path,
					offset,
					length
				}
				);

			if (!response.IsSuccess)
				throw response.GetException();

			return response.Data;
		}

		/// <summary>
		/// Sends fileName, path and the chunk bytes in one body and returns the server's string
		/// Data; the chunk is carried inside the anonymous object together with the two names.
		/// </summary>
		public string AppendTempFileBinaryChunk(string fileName, string path, byte[] chunk)
		{
			var response = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<string, object>
				(
				this.EnviromentHelper.GetUri("SharePointServer/AppendTempFileBinaryChunk"),
				new
				{
					fileName,
					path,
					chunk
				}
				));

			if (!response.IsSuccess)
				throw response.GetException();

			return response.Data;
		}

		/// <summary>
		/// Awaitable twin of AppendTempFileBinaryChunk; the body and returned string are the same.
		/// </summary>
		public async Task<string> AppendTempFileBinaryChunkAsync(string fileName, string path, byte[] chunk)
		{
			var response = await this.SendPostRequestAsync<string, object>
				(
				this.EnviromentHelper.GetUri("SharePointServer/AppendTempFileBinaryChunk"),
				new
				{
					fileName,
					path,
					chunk
				}
				);

			if (!response.IsSuccess)
				throw response.GetException();

			return response.Data;
		}

		/// <summary>
		/// Unlike the methods that use anonymous objects, this posts the url string itself as the
		/// body.
		/// </summary>
		public string[] GetInstalledWebParts(string url)
		{
			// The result is read as a string array and returned as is after the success check.
			var response = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<string[], object>
				(
				this.EnviromentHelper.GetUri("SharePointServer/GetInstalledWebParts"),
				url
				));

			if (!response.IsSuccess)
				throw response.GetException();

			return response.Data;
		}

		/// <summary>
		/// Awaitable twin of GetInstalledWebParts, also posting the bare url.
		/// </summary>
		public async Task<string[]> GetInstalledWebPartsAsync(string url)
		{
			var response = await this.SendPostRequestAsync<string[], object>
				(
				this.EnviromentHelper.GetUri("SharePointServer/GetInstalledWebParts"),
				url
				);

			if (!response.IsSuccess)
				throw response.GetException();

			return response.Data;
		}

		/// <summary>
		/// Sends url and packageName as one object and returns nothing when the server reports
		/// success.
		/// </summary>
		public void InstallWebPartsPackage(string url, string packageName)
		{
			var response = AsyncHelpers.RunSync(() => this.SendPostRequestAsync
				(
				this.EnviromentHelper.GetUri("SharePointServer/InstallWebPartsPackage"),
				new
				{
					url,
					packageName
				}
				));

			if (!response.IsSuccess)
				throw response.GetException();
		}

		public async Task InstallWebPartsPackageAsync(string url, string packageName)
		{
			var response = await this.SendPostRequestAsync
				(
				this.EnviromentHelper.GetUri("SharePointServer/InstallWebPartsPackage"),
				new
				{
					url,
					packageName
				}
				);

			if (!response.IsSuccess)
				throw response.GetException();
		}

		/// <summary>
		/// Same body shape and the same blocking pattern as InstallWebPartsPackage, aimed at the
		/// DeleteWebPartsPackage path.
		/// </summary>
		public void DeleteWebPartsPackage(string url, string packageName)
		{
			var response = AsyncHelpers.RunSync(() => this.SendPostRequestAsync
				(
				this.EnviromentHelper.GetUri("SharePointServer/DeleteWebPartsPackage"),
				new
				{
					url,
					packageName
				}
				));

			if (!response.IsSuccess)
				throw response.GetException();
		}

		public async Task DeleteWebPartsPackageAsync(string url, string packageName)
		{
			var response = await this.SendPostRequestAsync
				(
				this.EnviromentHelper.GetUri("SharePointServer/DeleteWebPartsPackage"),
				new
				{
					url,
					packageName
				}
				);

			if (!response.IsSuccess)
				throw response.GetException();
		}

		/// <summary>
		/// Posts the bare username string and reads a bool back.
		/// </summary>
		public bool UserExists(string username)
		{
			var response = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<bool, object>
				(
				this.EnviromentHelper.GetUri("SharePointServer/UserExists"),
				username
				));

			// A false result and a failed request are kept apart: false comes back through Data,
			// while a failure throws here.
			if (!response.IsSuccess)
				throw response.GetException();

			return response.Data;
		}

		/// <summary>
		/// Awaitable twin of UserExists with the same bare-string body.
		/// </summary>
		public async Task<bool> UserExistsAsync(string username)
		{
			var response = await this.SendPostRequestAsync<bool, object>
				(
				this.EnviromentHelper.GetUri("SharePointServer/UserExists"),
				username
				);

			if (!response.IsSuccess)
				throw response.GetException();

			return response.Data;
		}

		/// <summary>
		/// Takes no arguments but still posts an empty anonymous object as the body, as GetGroups
		/// does.
		/// </summary>
		public string[] GetUsers()
		{
			// The result is read as a string array of user names.
			var response = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<string[], object>
				(
				this.EnviromentHelper.GetUri("SharePointServer/GetUsers"),
				new
				{
				}
				));

			if (!response.IsSuccess)
				throw response.GetException();

			return response.Data;
		}

		/// <summary>
		/// Awaitable twin of GetUsers, posting the same empty object.
		/// </summary>
		public async Task<string[]> GetUsersAsync()
		{
			var response = await this.SendPostRequestAsync<string[], object>
				(
				this.EnviromentHelper.GetUri("SharePointServer/GetUsers"),
				new
				{
				}
				);

			if (!response.IsSuccess)
				throw response.GetException();

			return response.Data;
		}

		/// <summary>
		/// Posts the bare username and reads the payload as a SystemUser.
		/// </summary>
		public SystemUser GetUser(string username)
		{
			var response = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<SystemUser, object>
				(
				this.EnviromentHelper.GetUri("SharePointServer/GetUser"),
				username
				));

			if (!response.IsSuccess)
				throw response.GetException();

			return response.Data;
		}

		public async Task<SystemUser> GetUserAsync(string username)
		{
			var response = await this.SendPostRequestAsync<SystemUser, object>
				(
				this.EnviromentHelper.GetUri("SharePointServer/GetUser"),
				username
				);

			if (!response.IsSuccess)
				throw response.GetException();

			return response.Data;
		}

		/// <summary>
		/// Posts the whole SystemUser as the body and returns nothing.
		/// </summary>
		public void CreateUser(SystemUser user)
		{
			var response = AsyncHelpers.RunSync(() => this.SendPostRequestAsync
				(
				this.EnviromentHelper.GetUri("SharePointServer/CreateUser"),
				user
				));

			if (!response.IsSuccess)
				throw response.GetException();
		}

		public async Task CreateUserAsync(SystemUser user)
		{
			var response = await this.SendPostRequestAsync
				(
				this.EnviromentHelper.GetUri("SharePointServer/CreateUser"),
				user
				);

			if (!response.IsSuccess)
				throw response.GetException();
		}

		/// <summary>
		/// Same body and pattern as CreateUser, sent to the UpdateUser path.
		/// </summary>
		public void UpdateUser(SystemUser user)
		{
			var response = AsyncHelpers.RunSync(() => this.SendPostRequestAsync
				(
				this.EnviromentHelper.GetUri("SharePointServer/UpdateUser"),
				user
				));

			if (!response.IsSuccess)
				throw response.GetException();
		}

		public async Task UpdateUserAsync(SystemUser user)
		{
			var response = await this.SendPostRequestAsync
				(
				this.EnviromentHelper.GetUri("SharePointServer/UpdateUser"),
				user
				);

			if (!response.IsSuccess)
				throw response.GetException();
		}

		/// <summary>
		/// Sends username and password as properties of one anonymous object.
		/// </summary>
		public void ChangeUserPassword(string username, string password)
		{
			var response = AsyncHelpers.RunSync(() => this.SendPostRequestAsync
				(
				this.EnviromentHelper.GetUri("SharePointServer/ChangeUserPassword"),
				new
				{
					username,
					password
				}
				));

			if (!response.IsSuccess)
				throw response.GetException();
		}

		public async Task ChangeUserPasswordAsync(string username, string password)
		{
			var response = await this.SendPostRequestAsync
				(
				this.EnviromentHelper.GetUri("SharePointServer/ChangeUserPassword"),
				new
				{
					username,
					password
				}
				);

			if (!response.IsSuccess)
				throw response.GetException();
		}

		/// <summary>
		/// Posts the bare username and returns nothing on success.
		/// </summary>
		public void DeleteUser(string username)
		{
			var response = AsyncHelpers.RunSync(() => this.SendPostRequestAsync
				(
				this.EnviromentHelper.GetUri("SharePointServer/DeleteUser"),
				username
				));

			if (!response.IsSuccess)
				throw response.GetException();
		}

		public async Task DeleteUserAsync(string username)
		{
			var response = await this.SendPostRequestAsync
				(
				this.EnviromentHelper.GetUri("SharePointServer/DeleteUser"),
				username
				);

			if (!response.IsSuccess)
				throw response.GetException();
		}

		/// <summary>
		/// Mirrors UserExists for groups: bare groupName in, bool out, failure thrown rather than
		/// returned as false.
		/// </summary>
		public bool GroupExists(string groupName)
		{
			var response = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<bool, object>
				(
				this.EnviromentHelper.GetUri("SharePointServer/GroupExists"),
				groupName
				));

			if (!response.IsSuccess)
				throw response.GetException();

			return response.Data;
		}

		public async Task<bool> GroupExistsAsync(string groupName)
		{
			var response = await this.SendPostRequestAsync<bool, object>
				(
				this.EnviromentHelper.GetUri("SharePointServer/GroupExists"),
				groupName
				);

			if (!response.IsSuccess)
				throw response.GetException();

			return response.Data;
		}

		/// <summary>
		/// Posts an empty anonymous object and reads back a string array of group names.
		/// </summary>
		public string[] GetGroups()
		{
			var response = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<string[], object>
				(
				this.EnviromentHelper.GetUri("SharePointServer/GetGroups"),
				new
				{
				}
				));

			if (!response.IsSuccess)
				throw response.GetException();

			return response.Data;
		}

		public async Task<string[]> GetGroupsAsync()
		{
			var response = await this.SendPostRequestAsync<string[], object>
				(
				this.EnviromentHelper.GetUri("SharePointServer/GetGroups"),
				new
				{
				}
				);

			if (!response.IsSuccess)
				throw response.GetException();

			return response.Data;
		}

		/// <summary>
		/// Posts the bare groupName and reads the payload as a SystemGroup.
		/// </summary>
		public SystemGroup GetGroup(string groupName)
		{
			var response = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<SystemGroup, object>
				(
				this.EnviromentHelper.GetUri("SharePointServer/GetGroup"),
				groupName
				));

			if (!response.IsSuccess)
				throw response.GetException();

			return response.Data;
		}

		public async Task<SystemGroup> GetGroupAsync(string groupName)
		{
			var response = await this.SendPostRequestAsync<SystemGroup, object>
				(
				this.EnviromentHelper.GetUri("SharePointServer/GetGroup"),
				groupName
				);

			if (!response.IsSuccess)
				throw response.GetException();

			return response.Data;
		}

		/// <summary>
		/// Posts the whole SystemGroup as the body; UpdateGroup below sends the same shape to a
		/// different path.
		/// </summary>
		public void CreateGroup(SystemGroup group)
		{
			var response = AsyncHelpers.RunSync(() => this.SendPostRequestAsync
				(
				this.EnviromentHelper.GetUri("SharePointServer/CreateGroup"),
				group
				));

			if (!response.IsSuccess)
				throw response.GetException();
		}

		public async Task CreateGroupAsync(SystemGroup group)
		{
			var response = await this.SendPostRequestAsync
				(
				this.EnviromentHelper.GetUri("SharePointServer/CreateGroup"),
				group
				);

			if (!response.IsSuccess)
				throw response.GetException();
		}

		/// <summary>
		/// Mirrors CreateGroup with the UpdateGroup path.
		/// </summary>
		public void UpdateGroup(SystemGroup group)
		{
			var response = AsyncHelpers.RunSync(() => this.SendPostRequestAsync
				(
				this.EnviromentHelper.GetUri("SharePointServer/UpdateGroup"),
				group
				));

			if (!response.IsSuccess)
				throw response.GetException();
		}

		public async Task UpdateGroupAsync(SystemGroup group)
		{
			var response = await this.SendPostRequestAsync
				(
				this.EnviromentHelper.GetUri("SharePointServer/UpdateGroup"),
				group
				);

			if (!response.IsSuccess)
				throw response.GetException();
		}

		/// <summary>
		/// Posts the bare groupName string and returns nothing on success.
		/// </summary>
		public void DeleteGroup(string groupName)
		{
			var response = AsyncHelpers.RunSync(() => this.SendPostRequestAsync
				(
				this.EnviromentHelper.GetUri("SharePointServer/DeleteGroup"),
				groupName
				));

			if (!response.IsSuccess)
				throw response.GetException();
		}

		/// <summary>
		/// Awaitable twin of DeleteGroup with the same bare-string body.
		/// </summary>
		public async Task DeleteGroupAsync(string groupName)
		{
			var response = await this.SendPostRequestAsync
				(
				this.EnviromentHelper.GetUri("SharePointServer/DeleteGroup"),
				groupName
				);

			if (!response.IsSuccess)
				throw response.GetException();
		}
	}
}
