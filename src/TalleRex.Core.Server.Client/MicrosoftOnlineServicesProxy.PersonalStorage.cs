/*
 * Client-side calls for remote file and personal storage work. Each method posts one request to a
 * path under MicrosoftOnlineServices, built by EnviromentHelper.GetUri, and turns a failed
 * response into the exception that GetException builds. Results are read from response.Data only
 * after that check, so a caller gets either a value or a thrown exception, never a failed response
 * object. Most operations come in pairs: a blocking version that wraps the call in
 * AsyncHelpers.RunSync, and an awaitable version with the same path and body. None of the methods
 * here touch a field, so nothing is kept between calls, and each request carries the file name or
 * settings it works on.
 */
using TalleRex.Base.BaseProxy.Base;
using TalleRex.Base.BaseProxy.Base.Models;
using TalleRex.Base.BaseProxy.Helpers;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TalleRex.Core.Server.Client
{
    public partial class MicrosoftOnlineServicesProxy : ServiceProxy
    {
        /// <summary>
        /// Posts the FileNameContainer itself as the body instead of wrapping it in an anonymous
        /// object as the multi-argument calls do. It completes without a value when the call
        /// succeeds.
        /// </summary>
        public async Task FileDeleteAsync(FileNameContainer filePath)
        {
            var response = await SendPostRequestAsync(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/FileDelete"), filePath);
            // Without this check a failed delete would return normally, and the caller could not
            // tell it apart from a successful one.
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }

        /// <summary>
        /// Blocking variant: RunSync makes the calling thread wait until the posted request
        /// finishes. The anonymous object takes its property names from the parameters, so renaming
        /// folderName or pattern also renames the properties sent in the body.
        /// </summary>
        public string[] GetFiles(string folderName, string pattern)
        {
            // The generic form names the expected result type, here string[], and types the body
            // as object so that an anonymous object can be passed.
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<string[], object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetFiles"), new { folderName, pattern }));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            // Data is read only after the success check, so a failed call never hands back
            // whatever Data holds at that point.
            return response.Data;
        }

        /// <summary>
        /// Awaitable twin of GetFiles. It must keep the same path string and body shape as the
        /// blocking version so that both reach the same server operation.
        /// </summary>
        public async Task<string[]> GetFilesAsync(string folderName, string pattern)
        {
            var response = await SendPostRequestAsync<string[], object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetFiles"), new { folderName, pattern });
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }

        /// <summary>
        /// Returns nothing, so a successful open is signalled only by the absence of an exception.
        /// </summary>
        public void PersonalStorageTryOpen(FileNameContainer pstFile)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/PersonalStorageTryOpen"), pstFile));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }

        /// <summary>
        /// Same path and body as PersonalStorageTryOpen, awaited instead of run through RunSync.
        /// </summary>
        public async Task PersonalStorageTryOpenAsync(FileNameContainer pstFile)
        {
            var response = await SendPostRequestAsync(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/PersonalStorageTryOpen"), pstFile);
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }

        /// <summary>
        /// Sends an empty anonymous object, so a body is still posted even though the call has no
        /// arguments. A failed check surfaces as an exception, and nothing is returned on success.
        /// </summary>
        public void CheckAsposeEmailLicense()
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/CheckAsposeEmailLicense"), new { }));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }

        /// <summary>
        /// Awaitable form of the license check, using the same empty body and path.
        /// </summary>
        public async Task CheckAsposeEmailLicenseAsync()
        {
            var response = await SendPostRequestAsync(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/CheckAsposeEmailLicense"), new { });
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }

        /// <summary>
        /// processState travels only in the request body. The set is handed back as read from Data,
        /// with no filtering by state on the client.
        /// </summary>
        public HashSet<string> GetExportMailboxProcessStateHash(string processInfoFilePath, int processState)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<HashSet<string>, object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetExportMailboxProcessStateHash"), new { processInfoFilePath, processState }));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }

        /// <summary>
        /// Mirrors GetExportMailboxProcessStateHash; keep the property names processInfoFilePath
        /// and processState identical in both, since they become the body's property names.
        /// </summary>
        public async Task<HashSet<string>> GetExportMailboxProcessStateHashAsync(string processInfoFilePath, int processState)
        {
            var response = await SendPostRequestAsync<HashSet<string>, object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetExportMailboxProcessStateHash"), new { processInfoFilePath, processState });
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }

        /// <summary>
        /// Takes the file as a FileNameContainer and posts it directly as the body, like
        /// PersonalStorageTryOpen.
        /// </summary>
        public void PersonalStorageCreate(FileNameContainer pstFile)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/PersonalStorageCreate"), pstFile));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }

        /// <summary>
        /// Awaitable twin of PersonalStorageCreate with the same path and body.
        /// </summary>
        public async Task PersonalStorageCreateAsync(FileNameContainer pstFile)
        {
            var response = await SendPostRequestAsync(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/PersonalStorageCreate"), pstFile);
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }

        /// <summary>
        /// pstFile here is a plain string, not a FileNameContainer as in PersonalStorageCreate, so
        /// these calls take the file name in different shapes.
        /// </summary>
        public void PersonalStorageRootFolderAddSubFolder(string pstFile, string folder)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/PersonalStorageRootFolderAddSubFolder"), new { pstFile, folder }));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }

        /// <summary>
        /// Same anonymous body, with the properties pstFile and folder, as the blocking version.
        /// </summary>
        public async Task PersonalStorageRootFolderAddSubFolderAsync(string pstFile, string folder)
        {
            var response = await SendPostRequestAsync(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/PersonalStorageRootFolderAddSubFolder"), new { pstFile, folder });
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }

        /// <summary>
        /// All four arguments, including both arrays, go in one request body, so the whole folder
        /// list and change list are sent in a single call and either succeed or fail together from
        /// the client's view.
        /// </summary>
        public void CreateFoldersInPst(string pstFileName, EwsFolder[] folders, EwsFolderChange[] foldersChanges, string primaryPstMailboxFolder)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateFoldersInPst"), new { pstFileName, folders, foldersChanges, primaryPstMailboxFolder }));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }

        /// <summary>
        /// Awaitable form; the body's property order and names match the blocking version.
        /// </summary>
        public async Task CreateFoldersInPstAsync(string pstFileName, EwsFolder[] folders, EwsFolderChange[] foldersChanges, string primaryPstMailboxFolder)
        {
            var response = await SendPostRequestAsync(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateFoldersInPst"), new { pstFileName, folders, foldersChanges, primaryPstMailboxFolder });
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }

        /// <summary>
        /// Returns the string read from Data after a successful call. The method adds no checks of
        /// its own on whether that string is empty.
        /// </summary>
        public string GetFolderIdFromPst(string pstFileName, string primaryPstMailboxFolder, EwsFolderChange[] foldersChanges, EwsFolder fcFolder)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<string, object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetFolderIdFromPst"), new { pstFileName, primaryPstMailboxFolder, foldersChanges, fcFolder }));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }

        /// <summary>
        /// Same body as GetFolderIdFromPst. fcFolder is a single EwsFolder sent next to the full
        /// foldersChanges array.
        /// </summary>
        public async Task<string> GetFolderIdFromPstAsync(string pstFileName, string primaryPstMailboxFolder, EwsFolderChange[] foldersChanges, EwsFolder fcFolder)
        {
            var response = await SendPostRequestAsync<string, object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetFolderIdFromPst"), new { pstFileName, primaryPstMailboxFolder, foldersChanges, fcFolder });
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }

        /// <summary>
        /// The message bytes are carried inside the request body, so the request size grows with
        /// the item, and folderClass goes along with every item.
        /// </summary>
        public void AddMessageToPstFolder(string pstFileName, string folderIdFromPst, string folderClass, byte[] mapiMessage)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/AddMessageToPstFolder"), new { pstFileName, folderIdFromPst, folderClass, mapiMessage }));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }

        /// <summary>
        /// Awaitable twin of AddMessageToPstFolder with the same path and body.
        /// </summary>
        public async Task AddMessageToPstFolderAsync(string pstFileName, string folderIdFromPst, string folderClass, byte[] mapiMessage)
        {
            var response = await SendPostRequestAsync(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/AddMessageToPstFolder"), new { pstFileName, folderIdFromPst, folderClass, mapiMessage });
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }

        /// <summary>
        /// Same body shape as AddMessageToPstFolder; only the path and the byte-array property
        /// name, calendar, differ.
        /// </summary>
        public void AddCalendarToPstFolder(string pstFileName, string folderIdFromPst, string folderClass, byte[] calendar)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/AddCalendarToPstFolder"), new { pstFileName, folderIdFromPst, folderClass, calendar }));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }

        /// <summary>
        /// Awaitable form of AddCalendarToPstFolder.
        /// </summary>
        public async Task AddCalendarToPstFolderAsync(string pstFileName, string folderIdFromPst, string folderClass, byte[] calendar)
        {
            var response = await SendPostRequestAsync(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/AddCalendarToPstFolder"), new { pstFileName, folderIdFromPst, folderClass, calendar });
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }

        /// <summary>
        /// Same shape again, with the byte array sent under the property name contact.
        /// </summary>
        public void AddContactToPstFolder(string pstFileName, string folderIdFromPst, string folderClass, byte[] contact)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/AddContactToPstFolder"), new { pstFileName, folderIdFromPst, folderClass, contact }));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }

        /// <summary>
        /// Awaitable form of AddContactToPstFolder.
        /// </summary>
        public async Task AddContactToPstFolderAsync(string pstFileName, string folderIdFromPst, string folderClass, byte[] contact)
        {
            var response = await SendPostRequestAsync(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/AddContactToPstFolder"), new { pstFileName, folderIdFromPst, folderClass, contact });
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }

        /// <summary>
        /// Same shape, with the byte array sent under the property name task.
        /// </summary>
        public void AddTaskToPstFolder(string pstFileName, string folderIdFromPst, string folderClass, byte[] task)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/AddTaskToPstFolder"), new { pstFileName, folderIdFromPst, folderClass, task }));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }

        /// <summary>
        /// Awaitable form of AddTaskToPstFolder.
        /// </summary>
        public async Task AddTaskToPstFolderAsync(string pstFileName, string folderIdFromPst, string folderClass, byte[] task)
        {
            var response = await SendPostRequestAsync(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/AddTaskToPstFolder"), new { pstFileName, folderIdFromPst, folderClass, task });
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }

        /// <summary>
        /// Sends every item in one request, unlike the per-item Add...ToPstFolder calls. A single
        /// failed response throws for the whole batch, and the client cannot tell which items were
        /// stored.
        /// </summary>
        public void AddItemsToPst(string pstFileName, MessageForSavingToPst[] mapiMessages)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/AddItemsToPst"), new { pstFileName, mapiMessages }));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }

        /// <summary>
        /// Awaitable form of AddItemsToPst; the array is posted whole under the name mapiMessages.
        /// </summary>
        public async Task AddItemsToPstAsync(string pstFileName, MessageForSavingToPst[] mapiMessages)
        {
            var response = await SendPostRequestAsync(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/AddItemsToPst"), new { pstFileName, mapiMessages });
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }

        /// <summary>
        /// processInfoFile is wrapped with uidOfItem in an anonymous object here, whereas
        /// GetExportMailboxProcessStateHash takes the path as a plain string.
        /// </summary>
        public void WriteExportMailboxProcessItem(FileNameContainer processInfoFile, string uidOfItem)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/WriteExportMailboxProcessItem"), new { processInfoFile, uidOfItem }));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }

        /// <summary>
        /// Awaitable twin of WriteExportMailboxProcessItem with the same body.
        /// </summary>
        public async Task WriteExportMailboxProcessItemAsync(FileNameContainer processInfoFile, string uidOfItem)
        {
            var response = await SendPostRequestAsync(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/WriteExportMailboxProcessItem"), new { processInfoFile, uidOfItem });
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }

        /// <summary>
        /// Sends only the file name, folder id and new class; no item data goes with it.
        /// </summary>
        public void ChangePstFolderClass(string pstFileName, string folderIdFromPst, string folderClass)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/ChangePstFolderClass"), new { pstFileName, folderIdFromPst, folderClass }));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }

        /// <summary>
        /// Awaitable form of ChangePstFolderClass.
        /// </summary>
        public async Task ChangePstFolderClassAsync(string pstFileName, string folderIdFromPst, string folderClass)
        {
            var response = await SendPostRequestAsync(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/ChangePstFolderClass"), new { pstFileName, folderIdFromPst, folderClass });
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
        }

        /// <summary>
        /// The result type is int, so Data is a value and is returned unchanged after the success
        /// check.
        /// </summary>
        public int GetPstFolderItemsCount(string pstFileName, string folderIdFromPst)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<int, object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetPstFolderItemsCount"), new { pstFileName, folderIdFromPst }));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }

        /// <summary>
        /// Awaitable form of GetPstFolderItemsCount with the same body.
        /// </summary>
        public async Task<int> GetPstFolderItemsCountAsync(string pstFileName, string folderIdFromPst)
        {
            var response = await SendPostRequestAsync<int, object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetPstFolderItemsCount"), new { pstFileName, folderIdFromPst });
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }

        /// <summary>
        /// The settings object is posted directly as the body, not wrapped, so its own properties
        /// make up the request.
        /// </summary>
        public GuestUser[] GetGuestUsers(OrganizationO365Settings o365Settings)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<GuestUser[], object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetGuestUsers"), o365Settings));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }

        /// <summary>
        /// Awaitable twin of GetGuestUsers with the same path and body.
        /// </summary>
        public async Task<GuestUser[]> GetGuestUsersAsync(OrganizationO365Settings o365Settings)
        {
            var response = await SendPostRequestAsync<GuestUser[], object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetGuestUsers"), o365Settings);
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }

        /// <summary>
        /// Posts the same settings type as GetGuestUsers but to the GetGuestUsersExt path. Both
        /// read a GuestUser array from Data.
        /// </summary>
        public GuestUser[] GetGuestUsersExt(OrganizationO365Settings settings)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<GuestUser[], object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetGuestUsersExt"), settings));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }

        /// <summary>
        /// Awaitable form of GetGuestUsersExt.
        /// </summary>
        public async Task<GuestUser[]> GetGuestUsersExtAsync(OrganizationO365Settings settings)
        {
            var response = await SendPostRequestAsync<GuestUser[], object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetGuestUsersExt"), settings);
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }

        /// <summary>
        /// Wraps the settings together with objectId, so here the settings travel as a nested
        /// o365Settings property rather than being the whole body as in GetGuestUsers.
        /// </summary>
        public GuestUser GetGuestUser(OrganizationO365Settings o365Settings, string objectId)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<GuestUser, object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetGuestUser"), new { o365Settings, objectId }));
            if (!response.IsSuccess)
            {
                throw response.GetException();
            }
            return response.Data;
        }
    }
}
