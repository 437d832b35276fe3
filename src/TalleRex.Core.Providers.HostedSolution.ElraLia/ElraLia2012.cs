/*
 * Manages folders, FSRM quotas, SMB shares, NTFS access rules and Windows Search indexing on a
 * Windows file server, as the ElraLia provider built on Windows2012. Work runs through PowerShell
 * commands or scripts in runspaces, through inherited helpers, or through FileUtils and
 * SecurityUtils. Nearly every method that takes a fileServer name first passes it to
 * SetRemoteServer, which stores it in the shared RemoteServer state that later calls read; an
 * empty name keeps the earlier value, so the NTFS and group-permission methods set RemoteServer to
 * null first. Shares are found by path through Win32_Share and then changed by share name through
 * the SMB cmdlets. Runspaces are opened per call and closed in finally blocks. ShareFolder calls
 * are serialised per key through a static semaphore table.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Management.Automation.Runspaces;
using System.Net;
using System.Net.NetworkInformation;
using System.Runtime.Versioning;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Text;
using System.Management.Automation;
using System.Collections.ObjectModel;
using System.Threading;
using InvalidOperationException = System.InvalidOperationException;
using TalleRex.Base.Log;
using TalleRex.Base.Shell;
using TalleRex.Base.Utilities;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.OS;
using TalleRex.Providers.Base.FTP;
using TalleRex.Providers.Base.Common.Runspace;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.HostedSolution.ElraLia;
using TalleRex.Providers.Base.HostedSolution.ElraLia.S2D;
using QuotaType = TalleRex.Providers.Base.OS.QuotaType;


namespace TalleRex.Core.Providers.HostedSolution.ElraLia
{
    [SupportedOSPlatform ("windows")]
    public class ElraLia2012 : Windows2012, IElraLia
    {
        /// <summary>
        /// Static, so it is shared by all provider instances in the process. Each key maps to a
        /// one-slot semaphore, so ShareFolder calls with the same fileServer, path and share name
        /// run one at a time while calls with other keys run in parallel.
        /// </summary>
        private static readonly ConcurrentDictionary<string, SemaphoreSlim> _lockObjects =
    new ConcurrentDictionary<string, SemaphoreSlim>();

        /// <summary>
        /// Sets the FSRM limit on a folder and then, if a percentage is given, an e-mail threshold.
        /// Both steps act on the server chosen through SetRemoteServer.
        /// </summary>
        public void UpdateFolderQuota (string fileServer,
            string fullPath,
            long qouteSizeBytes,
            QuotaType quotaType,
            string administratorEmail,int? limitPercent)
        {
            // A negative size is passed on as plain digits. Otherwise whole megabytes are computed
            // with integer division: 5368709120 bytes gives "5120MB", and 1500000 bytes gives
            // "1MB" because the remainder is dropped.
            var sizeLimit=qouteSizeBytes < 0 ? qouteSizeBytes.ToString () : (qouteSizeBytes / 1048576).ToString () + "MB";
            SetRemoteServer (fileServer);

            // The limit text and quota type are passed on, and the other three arguments are fixed
            // to 0 and two empty strings.
            SetQuotaLimitOnFolder (fullPath, quotaType, sizeLimit, 0, string.Empty, string.Empty);
            // This runs after the limit is set, so the threshold is attached to the quota just
            // written. SetQuotaThreshold returns at once when limitPercent is null.
            SetQuotaThreshold(administratorEmail, limitPercent, fullPath);
        }

        /// <summary>
        /// Lists the drives of the machine this code runs on, not RemoteServer. Each name is a root
        /// such as "C:\".
        /// </summary>
        public List<SystemFile> GetAllDriveLetters ()
        {
            var driveInfo=System.IO.DriveInfo.GetDrives ();

            var ret=new List<SystemFile> ();
            foreach (var drive in driveInfo)
            {
                var file=new SystemFile
                {
                    Name=drive.Name
                };
                ret.Add (file);
            }

            return ret;
        }

        /// <summary>
        /// Returns the full paths of the immediate subfolders only, with no recursion.
        /// DirectoryInfo.GetDirectories throws if the path does not exist.
        /// </summary>
        public List<SystemFile> GetSystemSubFolders (string path)
        {
            var info=new System.IO.DirectoryInfo (path);
            var subFolders=info.GetDirectories ();

            var ret=new List<SystemFile> ();
            foreach (var subFolder in subFolders)
            {
                var file=new SystemFile
                {
                    Name=subFolder.FullName
                };

                ret.Add (file);
            }

            return ret;
        }

        /// <summary>
        /// Reads a single item with Get-ItemProperty. A missing path gives null, while any other
        /// PowerShell error becomes an exception. Only the first returned object is converted.
        /// </summary>
        public virtual SystemFile GetFile (string fileServer, string path)
        {
            Log.WriteStart ("GetFile");
            Log.WriteInfo ("Path: {0}", path);
            Runspace runSpace=null;

            try
            {
                SetRemoteServer (fileServer);
                runSpace=OpenRunspace ();

                var cmd=new Command ("Get-ItemProperty");
                cmd.Parameters.Add ("Path", path);

                Collection<PSObject> resultObj=ExecuteCommandReturnErrors (runSpace, cmd, out var exceptions);

                if (exceptions!=null && exceptions.Any ())
                {
                    // A "not found" result is recognised either by an ErrorRecord whose category
                    // is ObjectNotFound or by an error text containing "Cannot find path". Either
                    // match returns null instead of throwing.
                    if (exceptions.Select(x => x as PSObject)
                        .Select(x => x?.BaseObject as ErrorRecord)
                        .Select(x => x?.CategoryInfo)
                        .Any(x => x != null && x.Category == ErrorCategory.ObjectNotFound) ||
                        exceptions.Any(x => x?.ToString()?.Contains ("Cannot find path") == true))
                        return null;

                    // All other errors are joined with commas into one exception. The catch block
                    // below logs it and rethrows it.
                    throw new Exception(string.Join(",", exceptions));
                }
                // Without errors, an empty result also means nothing was found, so null is
                // returned.
                if (!resultObj.Any ())
                    return null;

                var ret=ConvertToSystemFile (path, resultObj[0]);

                return ret;
            }
            catch (Exception ex)
            {
                Log.WriteError (ex);
                throw;
            }
            finally
            {
                CloseRunspace(runSpace);
                Log.WriteEnd("GetFile");
            }
        }

        /// <summary>
        /// Uses Get-ItemProperty like GetFile, but errors are not inspected. Every returned object
        /// becomes one SystemFile, so a path that matches several items yields several entries. No
        /// match gives an empty array.
        /// </summary>
        public virtual SystemFile[] GetFiles (string fileServer, string path)
        {
            Log.WriteStart ("GetFiles");
            Log.WriteInfo ("Path: {0}", path);

            Runspace runSpace=null;
            try
            {
                SetRemoteServer (fileServer);
                runSpace=OpenRunspace ();

                var cmd=new Command ("Get-ItemProperty");
                cmd.Parameters.Add ("Path", path);

                var resultObj=ExecuteCommandSkipErrors(runSpace, cmd);

                if (!resultObj.Any ())
                    return System.Array.Empty<SystemFile>();

                return resultObj.Select (psObject =>
                        ConvertToSystemFile (path, psObject))
                    .ToArray ();
            }
            catch (Exception ex)
            {
                Log.WriteError (ex);
                throw;
            }
            finally
            {
                CloseRunspace(runSpace);
                Log.WriteEnd("GetFiles");
            }
        }

        /// <summary>
        /// Gets the child items of the given path.
        /// Does not return content of sub-folders.
        /// For folders content returns true for IsDirectory flag 
        /// </summary>
        /// <param name="fileServer"></param>
        /// <param name="path"></param>
        /// <returns>Array of SystemFile items; empty if no records found.</returns>
        public virtual SystemFile[] GetChildItems(string fileServer, string path)
        {
            // Get-ChildItem is run without -Recurse, so only the direct children of path are
            // returned. Each child goes through ConvertToSystemFile.
            Log.WriteStart("GetFiles");
            Log.WriteInfo("Path: {0}", path);

            Runspace runSpace = null;
            try
            {
                SetRemoteServer(fileServer);
                runSpace = OpenRunspace();

                var cmd = new Command("Get-ChildItem");
                cmd.Parameters.Add("Path", path);

                var resultObj = ExecuteCommandSkipErrors(runSpace, cmd);

                if (!resultObj.Any())
                    return System.Array.Empty<SystemFile>();

                return resultObj.Select(psObject =>
                        ConvertToSystemFile(path, psObject))
                    .ToArray();
            }
            catch (Exception ex)
            {
                Log.WriteError(ex);
                throw;
            }
            finally
            {
                CloseRunspace(runSpace);
                Log.WriteEnd("GetFiles");
            }
        }

        /// <summary>
        /// Maps the Name, FullName, Length, CreationTime and LastWriteTime properties of a
        /// PowerShell item onto a SystemFile.
        /// </summary>
        private SystemFile ConvertToSystemFile (string path, PSObject psObject)
        {
            // The FullName set from path here is always replaced by the object's own FullName two
            // statements below.
            var file=new SystemFile
            {
                FullName=path
            };

            file.Name=Convert.ToString (GetPSObjectProperty (psObject, "Name"));
            file.FullName=Convert.ToString (GetPSObjectProperty (psObject, "FullName"));

            // File items carry a Length member and directory items do not, so the presence of
            // Length decides both Size and IsDirectory. A directory keeps the default Size.
            if (psObject.Members["Length"] != null)
            {
                file.Size=Convert.ToInt64 (GetPSObjectProperty (psObject, "Length"));
                file.IsDirectory=false;
            }
            else
                file.IsDirectory=true;

            file.Created=Convert.ToDateTime (GetPSObjectProperty (psObject, "CreationTime"));

            file.Changed=Convert.ToDateTime (GetPSObjectProperty (psObject, "LastWriteTime"));

            return file;
        }

        public virtual bool IsDirectoryReadable (string path)
        {
            return FileUtils.IsDirectoryReadable (path);
        }
        public virtual byte[] GetFileBinaryChunk (string fileServer, string path, long offset, int length)
        {
            SetRemoteServer (fileServer);

            return FileUtils.GetFileBinaryChunk (path, offset, length);
        }

        public virtual void UploadFile (string fileServer, string path, byte[] bytes)
        {
            SetRemoteServer (fileServer);

            FileUtils.UpdateFileBinaryContent (path, bytes);
        }

        /// <summary>
        /// Returns the FSRM quota of an existing folder, with usage and the free space of its drive
        /// filled in. A missing folder throws.
        /// </summary>
        public Quota GetFolderQuota (string fileServer, string fullPath)
        {
            SetRemoteServer (fileServer);

            Log.WriteStart ("GetFolderQuota");
            Log.WriteInfo ("FullPath : {0}", fullPath);

            if (!DirectoryExists (fullPath))
                throw new Exception (string.Format ("Folder '{0}' doesn't exist", fullPath));

            var quota=GetQuotaOnFolder (fullPath, string.Empty, string.Empty);
            // A Usage of -1 means the quota gave no usage figure. Usage is then computed by
            // walking the folder and converted from bytes to megabytes. The file count from that
            // walk is discarded.
            if (quota.Usage==-1)
                quota.Usage=FileUtils.BytesToMb (GetDirectorySize (fullPath, out int dummy));

            // Takes the first character of the path as the drive letter: "D:\Shares\A" queries
            // drive "D". This assumes a local drive-letter path.
            quota.DiskFreeSpaceInBytes=GetDriveFreeSize (fullPath.Substring (0, 1));

            Log.WriteEnd ("GetFolderQuota");

            return quota;
        }

        /// <summary>
        /// Walks the folder once and returns both its byte size and its file count.
        /// </summary>
        public FolderStats GetFolderStats (string fileServer, string fullPath)
        {
            SetRemoteServer (fileServer);
            Log.WriteStart ("GetFolderFilesCount");
            Log.WriteInfo ("FullPath : {0}", fullPath);
            var size=GetDirectorySize (fullPath, out int filesCount);
            return new FolderStats ()
            {
                SizeInBytes=size,
                FilesCount=filesCount
            };
        }

        /// <summary>
        /// Reports the provider as installed only when the Windows version is exactly 2016 or 2019.
        /// Any other version, including newer ones, returns false.
        /// </summary>
        public override bool IsInstalled ()
        {
            var version=((TalleRex.Base.OS.Contracts.ILocalWindowsOperatingSystem) TalleRex.Base.OS.Runtime.OS).WindowsVersion;
            return version.Equals(TalleRex.Base.OS.WindowsVersions.Windows2016) || version.Equals(TalleRex.Base.OS.WindowsVersions.Windows2019);
        }

        #region IElraLia impementation

        /// <summary>
        /// Builds the host's fully qualified name from the IP domain name. The host is RemoteServer
        /// when one is set, otherwise the local host name.
        /// </summary>
        private string GetFqdn ()
        {
            var domainName=IPGlobalProperties.GetIPGlobalProperties().DomainName;
            var hostName=IsRemoteServer ? RemoteServer : Dns.GetHostName ();

            // The domain is appended only when it is not already there: "fs01" with domain
            // "corp.local" becomes "fs01.corp.local", while "fs01.corp.local" stays unchanged. An
            // empty domain name matches any host, so the host is returned as it is.
            if (!hostName.EndsWith (domainName))
                hostName=hostName + "." + domainName;

            return hostName;
        }

        /// <summary>
        /// Runs Get-WindowsFeature and reads its Installed property. If no feature of that name is
        /// returned, the result is false. Exceptions are not caught here, but the runspace is still
        /// closed.
        /// </summary>
        public bool CheckWindowsFeatureInstallation (string featureName)
        {
            var installed=false;
            Runspace runSpace=null;

            try
            {
                runSpace=OpenRunspace ();

                var cmd=new Command ("Get-WindowsFeature");
                cmd.Parameters.Add ("Name", featureName);

                var resultObj=ExecuteCommandSkipErrors(runSpace, cmd);

                var feature=resultObj.FirstOrDefault();
                if (feature!=null)
                {
                    installed=(bool) GetPSObjectProperty (feature, "Installed");
                }
            }
            finally
            {
                CloseRunspace(runSpace);
            }

            return installed;
        }

        /// <summary>
        /// Returns false only when an exception is thrown; otherwise it returns true. So true means
        /// the command ran without throwing, not that installation was confirmed. Management tools
        /// are requested along with the feature.
        /// </summary>
        public bool InstallWindwosFeature (string featureName)
        {
            Log.WriteStart ($"InstallWindowsFeature  {featureName}");

            Runspace runSpace=null;

            try
            {
                runSpace=OpenRunspace ();

                var cmd=new Command ("Install-WindowsFeature");
                cmd.Parameters.Add ("Name", featureName);
                cmd.Parameters.Add ("IncludeManagementTools", true);

                ExecuteCommandSkipErrors(runSpace, cmd);
            }
            catch (Exception ex)
            {
                Log.WriteError ($"InstallWindowsFeature  {featureName}", ex);

                return false;
            }
            finally
            {
                Log.WriteEnd ($"InstallWindowsFeature  {featureName}");
                CloseRunspace (runSpace);
            }

            return true;
        }

        /// <summary>
        /// ProviderSettings is cast to StringDictionary, whose keys ignore case and whose indexer
        /// returns null for a missing key.
        /// </summary>
        internal string PrimaryDomainController
        {
            get => ((StringDictionary)this.ProviderSettings)["PrimaryDomainController"];
        }

        internal string WebdavSiteAppPoolIdentity
        {
            get => ((StringDictionary)this.ProviderSettings)["WebdavSiteAppPoolIdentity"];
        }

        #region IProvider (service-level) methods

        /// <summary>
        /// Installs FSRM and then the Search-Service feature, each only if it is not present. An
        /// exception at any step is caught, so the remaining steps are skipped and one error
        /// message is returned; an empty array means no exception occurred. A false result from
        /// InstallWindwosFeature adds no error.
        /// </summary>
        public override string[] Install ()
        {
            var errors=new List<string> ();
            try
            {
                if (!CheckFileServicesInstallation ())
                {
                    Log.WriteStart ("Installing FSRM");
                    InstallFsrmService ();
                    Log.WriteEnd ("Installing FSRM");
                }
                else
                {
                    Log.WriteInfo ("FSRM is Already Installed");
                }

                //install Search-Service windows feature.
                if (!CheckWindowsFeatureInstallation ("Search-Service"))
                {
                    Log.WriteStart ("Installing Search-Service");
                    InstallWindwosFeature ("Search-Service");
                    Log.WriteEnd ("Installing Search-Service");
                }
                else
                {
                    Log.WriteInfo ("Search-Service is Already Installed");
                }
            }
            catch (Exception ex)
            {
                Log.WriteError (ex);
                errors.Add ($"Error installing Services for Storage Space Service: {ex.Message}");
            }

            return errors.ToArray ();
        }

        /// <summary>
        /// Only HomeFolder items are deleted, using the item name as the path. A failure on one
        /// item is logged and the loop moves on to the next.
        /// </summary>
        public override void DeleteServiceItems (ServiceProviderItem[] items)
        {
            foreach (var item in items)
            {
                try
                {
                    if (item is TalleRex.Providers.Base.OS.HomeFolder)
                        FileUtils.DeleteFile (item.Name);
                }
                catch (Exception ex)
                {
                    Log.WriteError (string.Format ("Error deleting '{0}' {1}", item.Name, item.GetType ().Name), ex);
                }
            }
        }

        /// <summary>
        /// Reports the disk usage of each HomeFolder item. Other item types are skipped, and an
        /// item whose calculation throws is logged and left out, so the result can be shorter than
        /// the input.
        /// </summary>
        public override ServiceProviderItemDiskSpace[] GetServiceItemsDiskSpace (ServiceProviderItem[] items)
        {
            var diskspaces=new List<ServiceProviderItemDiskSpace> ();
            foreach (var item in items)
            {
                if (item is TalleRex.Providers.Base.OS.HomeFolder)
                {

                    try
                    {

                        var path=item.Name;
                        Log.WriteStart (string.Format ("Calculating '{0}' folder size", path));

                        var diskspace=new ServiceProviderItemDiskSpace {ItemId=item.Id};
                        bool calculated=false;

                        try
                        {
                            // try to get disk space from FSRM
                            var quota=GetQuotaOnFolder (path, string.Empty, string.Empty);
                            // The FSRM figure is used only when a quota with a positive size
                            // exists. With no quota, or when the lookup throws, calculated stays
                            // false and the folder is walked instead.
                            if (quota.Size > 0)
                            {
                                diskspace.DiskSpace=quota.UsageInBytes;
                                Log.WriteStart (string.Format ("DiskSpace (calculate by FSRM): {0}", diskspace.DiskSpace));
                                calculated=true;
                            }
                        }
                        catch (Exception)
                        {
                            //FSRM is not supported by this server
                        }

                        //FALLBACK (slow) option to calculate disk space
                        if (!calculated)
                        {
                            diskspace.DiskSpace=FileUtils.CalculateFolderSize (path);
                            Log.WriteStart (string.Format ("DiskSpace (calculate by CalculateFolderSize): {0}", diskspace.DiskSpace));
                        }

                        // Reached only when no exception was thrown for this item, so each item
                        // appears at most once in the result.
                        diskspaces.Add (diskspace);

                        Log.WriteEnd (string.Format ("Calculating '{0}' folder size", path));
                    }
                    catch (Exception ex)
                    {
                        Log.WriteError (ex);
                    }
                }
            }
            return diskspaces.ToArray ();
        }

        #endregion


        /// <summary>
        /// Sets the quota with no e-mail and a null percentage, so no threshold is created. A
        /// failure to add the path to the search index is logged and not rethrown, while a quota
        /// failure still propagates.
        /// </summary>
        public virtual void UpdateStorageSettings (string fileServer, string fullPath, long qouteSizeBytes, QuotaType type)
        {
            UpdateFolderQuota(fileServer, fullPath, qouteSizeBytes, type, "", null);

            try
            {
                AddPathToSearchIndex(fileServer, fullPath);
            }
            catch (Exception ex)
            {
                //log only error
                Log.WriteError ("AddPathToSearchIndex", ex);
            }
        }

        /// <summary>
        /// An empty or null name leaves RemoteServer as it was. A method that must target the local
        /// host needs to clear RemoteServer before calling this.
        /// </summary>
        protected void SetRemoteServer (string serverName)
        {
            if (!string.IsNullOrEmpty(serverName))
            {
                RemoteServer = serverName;
            }
        }
        public void DeleteFile(string fileServer, string path)
        {
            SetRemoteServer(fileServer);

            FileUtils.DeleteFile(path);
        }
        /// <summary>
        /// Removes the folder's quota and, when a share exists at fullPath, that share. The share
        /// is looked up first because RemoveShare throws when no share matches the path.
        /// </summary>
        public void ClearStorageSettings(string fileServer, string fullPath, string uncPath)
        {
            Log.WriteStart("ClearStorageSettings");
            Log.WriteInfo("FolderPath : {0}", fullPath);

            try
            {
                SetRemoteServer(fileServer);

                RemoveOldQuotaOnFolder(fullPath);

               if (!string.IsNullOrEmpty(fullPath) && !(GetShareByPath(fullPath) is null))
                    RemoveShare(fileServer, fullPath);
            }
            catch (Exception ex)
            {
                Log.WriteError ("ClearStorageSettings", ex);
                throw;
            }
            finally
            {
                Log.WriteEnd("ClearStorageSettings");
            }
        }

        public void CreateFolder(string fileServer, string fullPath)
        {
            SetRemoteServer(fileServer);

            CreateDirectory(fullPath);
        }

        public bool IsUserHasNtfsPermissionsOnFolder (string uncPath, string principalName)
        {

            return SecurityUtils.IsUserHasNtfsPermissionsOnFolder (uncPath, principalName);
        }

        /// <summary>
        /// Returns true when any access rule cannot be resolved to an account name, or when the ACL
        /// cannot be read at all.
        /// </summary>
        public bool IsNtfsPermissionsHasIssues (string uncPath)
        {
            Log.WriteStart ("IsNtfsPermissionsHasIssues");
            Log.WriteInfo ("Unc path : {0}", uncPath);

            try
            {
                var directoryInfo=new DirectoryInfo (uncPath);
                DirectorySecurity directorySecurity = directoryInfo.GetAccessControl ();
                foreach (FileSystemAccessRule accessRule in directorySecurity.GetAccessRules (true, true, typeof (NTAccount)))
                {
                    // GetAccessRules with NTAccount returns a raw SecurityIdentifier for
                    // identities it cannot translate, and its Value begins with "S-", as in an
                    // orphaned "S-1-5-21-..." entry. Such a rule marks the folder as having
                    // issues.
                    if (accessRule.IdentityReference.Value == null ||
                        accessRule.IdentityReference.Value.StartsWith("S-"))
                        return true;
                }
            }
            catch (Exception ex)
            {
                // Any exception, such as an unreachable UNC path or access denied, is logged and
                // reported as an issue rather than rethrown.
                Log.WriteError(ex);

                return true;
            }
            finally
            {
                Log.WriteEnd ("IsNtfsPermissionsHasIssues");
            }

            return false;
        }

        public List<UserPermission> GetListOfFolderNtfsPermissions (string path)
        {
            return GetFolderNtfsPermissionsList (path);
        }

        #region Shared permissions

        /// <summary>
        /// Finds the share whose local path matches and returns its SMB access entries, converted
        /// to ShareAccessPermission. The share lookup and the access query run in the same
        /// runspace. A missing share throws.
        /// </summary>
        public ShareAccessPermission[] GetSharedPermissions (string fileServer, string path)
        {
            Runspace runSpace=null;
            try
            {
                SetRemoteServer(fileServer);
                runSpace=OpenRunspace ();

                var share=GetShareByPath(path, runSpace);

                if (share==null)
                    throw new Exception ("Share by path '" + path + "' not found");

                //get permissions for share
                Log.WriteInfo ($"Getting access for share {share.Name}, fileServer {fileServer}");

                var result=GetSmbShareAccess(share.Name, runSpace);

                var accounts= result.ConvertToList<ShareAccessPermission>().ToArray();

                return accounts;
            }
            catch (Exception ex)
            {
                Log.WriteError ($"Failed to GetSharedPermissions for path {path}. fileServer - {fileServer}", ex);
                throw;
            }
            finally {CloseRunspace(runSpace);}
        }
        /// <summary>
        /// The null check comes before the runspace is opened, so a null account list opens
        /// nothing. Each account is revoked with its own Revoke-SmbShareAccess call, and the
        /// results are not inspected.
        /// </summary>
        public void RevokeSharedPermissions (string fileServer, string path, string[] accountNames)
        {
            if (accountNames==null)
                throw new ArgumentNullException ("accountNames");

            SetRemoteServer(fileServer);
            Runspace runSpace=OpenRunspace ();

            try
            {
                var share = GetShareByPath(path, runSpace);

                if (share == null)
                    throw new Exception($"Share by path '{path}' not found");
                //remove credentials
                foreach (var accountName in accountNames)
                {
                    Log.WriteInfo($"Revoking access for '{accountName}', share {share.Name}, fileServer {fileServer}");

                    var result = RevokeSmbShareAccess(share.Name, accountName, runSpace);
                }
            }
            catch (Exception ex)
            {
                Log.WriteError($"Failed to RevokeSharedPermissions for path {path}. fileServer - {fileServer}, accountNames - {string.Join(", ", accountNames)}", ex);
                throw;
            }
            finally {CloseRunspace(runSpace);}
        }

        /// <summary>
        /// Grants each entry separately with Grant-SmbShareAccess. The access right is passed as
        /// the text of its AccessRight value, and the results of the calls are not inspected.
        /// </summary>
        public void GrantSharedPermissions (string fileServer, string path, ShareAccessPermission[] permissions)
        {
            if (permissions==null)
                throw new ArgumentNullException ("permissions");

            SetRemoteServer(fileServer);
            Runspace runSpace=OpenRunspace ();

            try
            {
                var share = GetShareByPath(path, runSpace);

                if (share == null)
                    throw new Exception ("Share by path '" + path + "' not found");

                foreach (var per in permissions)
                {

                    Log.WriteInfo($"Granting access '{per.AccessRight.ToString()}' for '{per.AccountName}', share {share.Name}, fileServer {fileServer}");
                    var pSObject = GrantSmbShareAccess(share.Name, per.AccountName, per.AccessRight.ToString(), runSpace);
                }
            }
            catch (Exception ex)
            {
                Log.WriteError ("Failed to GrantSharedPermissions for path " + path + ". fileServer - " + fileServer, ex);
                throw;
            }
            finally {CloseRunspace(runSpace);}
        }

        #endregion

        #region NTFS permissions
        /// <summary>
        /// Reads the folder ACL with a two-line PowerShell script and converts each access rule to
        /// a FileSystemAccessPermission.
        /// </summary>
        public FileSystemAccessPermission[] GetNtfsPermissions(string fileServer, string path)
        {
            try
            {
                // Clearing RemoteServer first means an empty fileServer targets the local host
                // instead of whatever server an earlier call had chosen.
                RemoteServer = null;

                SetRemoteServer(fileServer);

                // The first line stores the ACL in $acl. The second returns both explicit and
                // inherited rules, with identities resolved to account names, and only when
                // Get-Acl produced an ACL.
                string[] scripts = new string[]
               {
                    $@"$acl = Get-Acl '{PowerShellQuote.InSingleQuotes(path)}'",
                    @"if ($acl) { $acl.GetAccessRules($true, $true, [System.Security.Principal.NTAccount]) }"
               };

                var result = ExecuteScript(scripts);
                var ntfsPermissions = result.ConvertToList<FileSystemAccessPermission>().ToArray();

                return ntfsPermissions;
            }
            catch (Exception ex)
            {
                // Any failure is rethrown as InvalidOperationException with the message and stack
                // trace copied into its text. The original exception is not attached as the inner
                // exception.
                throw new InvalidOperationException($"Failed to execute {nameof(GetNtfsPermissions)}. Message: {ex.Message}. StackTrace: {ex.StackTrace}");
            }
        }
        /// <summary>
        /// Removes the rules of the named accounts in one script: read the ACL, remove each
        /// account's rules, then write the ACL back once with Set-Acl.
        /// </summary>
        public void RevokeNtfsPermissions(string fileServer, string path, string[] accountNames)
        {
            if (accountNames == null)
                throw new ArgumentNullException("accountNames");

            try
            {
                RemoteServer = null;

                SetRemoteServer(fileServer);
                var permissions = GetNtfsPermissions(fileServer, path);

                var scripts = new List<string>
                {
                    $@"$path = '{PowerShellQuote.InSingleQuotes(path)}'",
                    "$acl = Get-Acl $path",
                };

                foreach (var accountName in accountNames)
                {
                    // Account names are matched with ordinal, case-sensitive equality against the
                    // current rules. A name with no existing rule is skipped, and if none match,
                    // the script still writes back the unchanged ACL.
                    var ntfsPermission = permissions.FirstOrDefault(x => x.AccountName == accountName);

                    if (ntfsPermission == null) { continue; }
                    
                    scripts.AddRange(new string[]
                    {
                        $@"$identity = New-Object System.Security.Principal.NTAccount('{PowerShellQuote.InSingleQuotes(ntfsPermission.AccountName)}')",
                        $@"$rule = New-Object System.Security.AccessControl.FileSystemAccessRule($identity, '{ntfsPermission.FileSystemRights}', 'Allow')",
                        "$acl.RemoveAccessRuleAll($rule)"
                    });
                }

                scripts.Add("Set-Acl -Path $path -AclObject $acl");
                ExecuteScript(scripts.ToArray());
            }
            catch (Exception ex)
            {
                Log.WriteError(ex);
                throw;
            }
        }

        /// <summary>
        /// Adds one Allow rule per permission to the current ACL and saves it with a single Set-Acl
        /// at the end. Existing rules are kept, because AddAccessRule merges with the ACL rather
        /// than replacing it.
        /// </summary>
        public void GrantNtfsPermissions(string fileServer, string path, FileSystemAccessPermission[] permissions)
        {
            if (permissions == null)
                throw new ArgumentNullException(nameof(permissions));

            try
            {
                RemoteServer = null;

                SetRemoteServer(fileServer);

                var scripts = new List<string>
                {
                    $@"$path = '{PowerShellQuote.InSingleQuotes(path)}'",
                    "$acl = Get-Acl $path",
                };

                foreach (var permission in permissions)
                {
                    // Each permission overwrites $identity and $rule before its AddAccessRule line
                    // runs, so the script stays correct for any number of entries. The rights are
                    // joined with commas and placed in single quotes inside the script.
                    scripts.AddRange(new string[]
                    {
                        $@"$identity = New-Object System.Security.Principal.NTAccount('{PowerShellQuote.InSingleQuotes(permission.AccountName)}')",
                        $@"$rule = New-Object System.Security.AccessControl.FileSystemAccessRule($identity, '{string.Join(",", permission.FileSystemRights)}', 'Allow')",
                        "$acl.AddAccessRule($rule)"
                    });
                }

                scripts.Add("Set-Acl -Path $path -AclObject $acl");
                ExecuteScript(scripts.ToArray());
            }
            catch (Exception ex)
            {
                Log.WriteError(ex);
                throw;
            }
        }
        #endregion

        /// <summary>
        /// Resolves the current NTFS rights of the given users on the folder. Both organisational
        /// unit arguments are "*".
        /// </summary>
        public UserPermission[] GetFolderNtfsPermissions(string fileServer, string fullPath, UserPermission[] permissions)
        {
            SetRemoteServer(fileServer);
            return GetGroupNtfsPermissions(fullPath, permissions, ServerSettings, "*", "*");
        }

        /// <summary>
        /// Grants folder rights after adding mandatory accounts, and returns the error strings from
        /// GrantGroupNtfsPermissions. A null permission list becomes empty, so only the mandatory
        /// accounts are granted.
        /// </summary>
        public string[] SetFolderNtfsPermissions(string fileServer, string fullPath, UserPermission[] permissions, bool isProtected, bool preserveInheritance)
        {
            Log.WriteStart("SetFolderNtfsPermissions");
            Log.WriteInfo("Full path : {0}", fullPath);

            try
            {
                SetRemoteServer(fileServer);

                if (!DirectoryExists(fullPath))
                    throw new Exception(string.Format("Directory '{0}' doesn't exist", fullPath));

                permissions =permissions ?? new UserPermission[0];

                // When inherited rules are dropped, System gets read and write unless the caller
                // already listed it; the comparison ignores case. For example, input [Users]
                // becomes [Users, System].
                if (!preserveInheritance)
                {
                    if (permissions.All(x => !string.Equals(x.AccountName, "System", StringComparison.InvariantCultureIgnoreCase)))
                    {
                        permissions = permissions.Concat(new[]
                        {
                            new UserPermission()
                            {
                                AccountName = "System",
                                Read = true,
                                Write = true
                            }
                        }).ToArray();
                    }
                }

                // With AD enabled, the domain administrators group, resolved from its well-known
                // SID to a name, is added with read and write unless it is already listed.
                if (ServerSettings.ADEnabled)
                {
                    var domainAdminSIdName = AdController.Execute(adManager =>
                        adManager.GetWellKnownAccountName(WellKnownSidType.AccountDomainAdminsSid));

                    if (permissions.All(x =>
                            !string.Equals(x.AccountName, domainAdminSIdName, StringComparison.InvariantCultureIgnoreCase)))
                    {
                        permissions = permissions.Concat(new[]
                        {
                            new UserPermission()
                            {
                                AccountName = domainAdminSIdName,
                                Read = true,
                                Write = true
                            }
                        }).ToArray();
                    }
                }

                // Child permissions are not reset (false), and both organisational units are "*".
                return GrantGroupNtfsPermissions(fullPath, permissions, false, ServerSettings, "*", "*", isProtected, preserveInheritance);
            }
            catch (Exception ex)
            {
                Log.WriteError (ex);
                throw;
            }
            finally
            {
                Log.WriteEnd("SetFolderNtfsPermissions");
            }
        }

        /// <summary>
        /// Removes the listed accounts' rights from an existing folder and returns the error
        /// strings.
        /// </summary>
        public string[] RemoveFolderNtfsPermissions(string fileServer, string fullPath, UserPermission[] permissions, bool isProtected, bool preserveInheritance)
        {
            Log.WriteStart("RemoveFolderNtfsPermissions");
            Log.WriteInfo("Full path : {0}", fullPath);

            try
            {
                SetRemoteServer(fileServer);

                if (!DirectoryExists(fullPath))
                    throw new Exception ("Directory '" + fullPath + "' doesn't exist");

                // A null list removes nothing and returns an empty error array. Note that the
                // directory check above runs first, so a missing folder still throws.
                if (permissions == null) { return new string[0]; }

                return RemoveNtfsPermissions(fullPath, permissions, false, ServerSettings, "*", "*", isProtected, preserveInheritance);
            }
            catch (Exception ex)
            {
                Log.WriteError (ex);
                throw;
            }
            finally
            {
                Log.WriteEnd("RemoveFolderNtfsPermissions");
            }
        }

        public void ResetFolderNtfsPermissions(string fileServer, string path)
        {
            SetRemoteServer(fileServer);
            ResetNtfsPermissions (path, true);
        }

        public void DeleteFolder(string fileServer, string fullPath)
        {
            Log.WriteStart("DeleteFolder");
            Log.WriteInfo("Folder Path : {0}", fullPath);

            try
            {
                SetRemoteServer(fileServer);

                // delete directory and all items inside
                DeleteDirectoryRecursive (fullPath);
            }
            catch (Exception ex)
            {
                Log.WriteError (ex);
                throw;
            }
            finally
            {
                Log.WriteEnd("DeleteFolder");
            }
        }

        public bool FileExists(string fileServer, string fullPath)
        {
            Log.WriteStart("FileExists");
            Log.WriteInfo("File Path : {0}", fullPath);

            try
            {
                SetRemoteServer(fileServer);

                return base.FileExists (fullPath);
            }
            catch (Exception ex)
            {
                Log.WriteError (ex);
                throw;
            }
            finally
            {
                Log.WriteEnd("FileExists");
            }
        }

        public bool FileOrDirectoryExists(string fileServer, string fullPath)
        {
            Log.WriteStart("FileOrDirectoryExists");
            Log.WriteInfo("Path : {0}", fullPath);

            try
            {
                SetRemoteServer(fileServer);

                return DirectoryExists (fullPath) || base.FileExists (fullPath);
            }
            catch (Exception ex)
            {
                Log.WriteError (ex);
                throw;
            }
            finally
            {
                Log.WriteEnd("FileOrDirectoryExists");
            }
        }

        /// <summary>
        /// Moves the folder to a new name in the same parent folder, then resets its NTFS
        /// permissions. It returns true or throws; it never returns false.
        /// </summary>
        public bool RenameFolder(string fileServer, string originalPath, string newName)
        {
            Log.WriteStart("RenameFolder");
            Log.WriteInfo("Folder Path : {0}", originalPath);
            Log.WriteInfo("New Name : {0}", newName);

            try
            {
                SetRemoteServer(fileServer);

                // Only the last path segment changes: "D:\Shares\A" with newName "B" becomes
                // "D:\Shares\B".
                var parentFolder=Path.GetDirectoryName(originalPath);
                var newFolder=Path.Combine(parentFolder, newName);

                // rename directory
                MoveFilesOrDirectories (originalPath, newFolder);

                ResetNtfsPermissions (newFolder, true);
            }
            catch (Exception ex)
            {
                Log.WriteError (ex);
                throw;
            }
            finally
            {
                Log.WriteEnd("RenameFolder");
            }

            return true;
        }

        /// <summary>
        /// Runs Get-ChildItem on the path. The folder counts as empty when the script returns no
        /// object at all.
        /// </summary>
        public bool FolderIsEmpty(string fileServer, string path)
        {
            Log.WriteStart("FolderIsEmpty");
            Log.WriteInfo("Folder Path : {0}", path);

            try
            {
                SetRemoteServer(fileServer);

                string[] scripts = new string[]
                {
                    $@"Get-ChildItem '{PowerShellQuote.InSingleQuotes(path)}'"
                };
                var result = ExecuteScript(scripts).FirstOrDefault();

                return result == null;
            }
            catch (Exception ex)
            {
                Log.WriteError (ex);
                throw;
            }
            finally
            {
                Log.WriteEnd("FolderIsEmpty");
            }
        }

        /// <summary>
        /// Creates or recreates an SMB share through net share and returns the share as read back
        /// afterwards. Same-named shares are resolved first, and the domain administrators group
        /// always gets full access.
        /// </summary>
        public StorageSpaceFolderShare ShareFolder (string fileServer, string fullPath, string shareName, SharePermission[] accounts)
        {
            // The key is the plain concatenation of server, path and name. Concurrent calls with
            // the same key wait here until the finally block releases the semaphore.
            string lockKey = fileServer + fullPath + shareName;
            var semaphore = _lockObjects.GetOrAdd(lockKey, new SemaphoreSlim(1, 1));
            semaphore.Wait();
            
            SetRemoteServer(fileServer);

            Runspace runSpace=null;

            // Spaces are removed from the share name before any lookup, so "My Docs" is handled as
            // "MyDocs".
            shareName = shareName.Replace(" ", "");

            try
            {
                runSpace=OpenRunspace ();

                // check whether share with the same already exists
                var existingShare = GetShare(shareName, runSpace);
                // When a share with this name already points at the same folder, it is removed so
                // that it can be recreated with the new grants. When it points elsewhere, a
                // numbered name is searched for instead.
                if (existingShare != null)
                {
                    // compare paths
                    if (string.Compare(existingShare.Path, fullPath, StringComparison.InvariantCultureIgnoreCase) == 0)
                    {
                        // delete share before creating
                        RemoveShare (fileServer, existingShare.Path);
                    }
                    else
                    {
                        // Tries numbered hidden names starting at 2. For "Docs$" or "Docs", the
                        // candidates are "Docs2$", "Docs3$" and so on. The first name that is free
                        // is used; a name already sharing the same folder is removed and reused.
                        for (int i = 2; i < int.MaxValue; i++)
                        {
                            var newShareName = shareName.TrimEnd('$') + i.ToString() + "$";
                            existingShare = GetShare(newShareName, runSpace);
                            if (existingShare == null)
                            {
                                shareName = newShareName;
                                break;
                            }

                            if (string.Compare(existingShare.Path, fullPath, StringComparison.InvariantCultureIgnoreCase) == 0)
                            {
                                shareName = newShareName;
                                // delete share before creating
                                RemoveShare (fileServer, existingShare.Path);
                                break;
                            }
                        }
                    }
                    
                }

                Log.WriteStart("ShareFolder");
                Log.WriteInfo ("FolderPath : {0}", fullPath);

                // A null account list becomes empty. The domain administrators group is then added
                // with Full access unless it is already present, compared without regard to case.
                accounts = accounts ?? new SharePermission[0];

                var domainAdminSIdName = AdController.Execute(adManager =>
                    adManager.GetWellKnownAccountName(WellKnownSidType.AccountDomainAdminsSid));

                if (accounts.All(x =>
                        !string.Equals(x.Name, domainAdminSIdName, StringComparison.InvariantCultureIgnoreCase)))
                {
                    accounts = accounts.Concat(new SharePermission[1]
                    {
                        new SharePermission()
                        {
                            Name = domainAdminSIdName,
                            Full = true
                        }
                    }).ToArray();
                }


                // The name=path pair and each grant are single-quoted PowerShell arguments, for
                // example net share 'Docs$=D:\Shares\Docs' '/grant:CORP\Staff,full'.
                var strCmd = new StringBuilder ($"net share '{PowerShellQuote.InSingleQuotes(shareName)}={PowerShellQuote.InSingleQuotes(fullPath)}'");
                foreach (var permission in accounts)
                {
                    // The strongest flag wins: Full or FullButNtfsRead maps to full, then Change
                    // to change, then Read to read. An entry with none of these flags gets no
                    // /grant switch.
                    var sharePermissionType = permission.Full || permission.FullButNtfsRead
                        ? "full"
                        : permission.Change
                            ? "change"
                            : permission.Read
                                ? "read"
                                : null;

                    // S-1-1-0 is the well-known Everyone SID. It is translated to its local
                    // account name because the grant switch expects a name. This changes the Name
                    // of the caller's SharePermission object.
                    if (permission.Name == "S-1-1-0")
                    {
                        permission.Name = new SecurityIdentifier(permission.Name).Translate(typeof(NTAccount)).ToString();
                    }


                    Log.WriteInfo("account: " + permission.Name + ", permission: " + sharePermissionType);
                    if (sharePermissionType != null)
                        strCmd=strCmd.AppendFormat(" '/grant:{0},{1}'", PowerShellQuote.InSingleQuotes(permission.Name), sharePermissionType);
                }

                string[] scripts = new string[]
                {
                    strCmd.ToString ()
                };
                ExecuteScript(scripts);

                // Reads the share back under its final name, which can differ from the requested
                // one after spaces are removed or a number is added.
                return GetShare(shareName, runSpace);
            }
            catch (Exception ex)
            {
                Log.WriteError (ex);
                throw;
            }
            finally
            {
                CloseRunspace(runSpace);
                Log.WriteEnd("ShareFolder");
                // The semaphore is found again by the same key and released, so the next waiting
                // call with that key can continue.
                if (_lockObjects.TryGetValue(lockKey, out semaphore))
                {
                    semaphore.Release();
                }
            }
        }

        /// <summary>
        /// Get Windows share by share name
        /// </summary>
        /// <param name="shareName"></param>
        /// <param name="runspace"></param>
        /// <returns></returns>
        public StorageSpaceFolderShare GetShare (string shareName, Runspace runspace = null)
        {
            Log.WriteStart("GetShare");
            Log.WriteInfo("Share Name : {0}", shareName);

            // The method opens its own runspace only when none is passed in, and closes only a
            // runspace it opened. The caller's runspace stays open for the caller's further
            // commands.
            var closeRunspace = runspace == null;

            try
            {
                if (runspace == null)
                {
                    runspace = OpenRunspace();
                }

                var cmd=new Command ("Get-CimInstance");
                cmd.Parameters.Add ("Class", "Win32_Share");
                // Matches by Caption, which the code treats as the share name. The name is escaped
                // for WQL so that quotes or backslashes in it cannot end the filter early.
                cmd.Parameters.Add ("Filter", "Caption='" + EscapeWqlString(shareName) + "'");

                var resultObj=ExecuteCommandSkipErrors(runspace, cmd);

                if (!resultObj.Any ())
                    return null;

                return CreateShareEntity (resultObj[0]);
            }
            catch (Exception ex)
            {
                Log.WriteError (ex);
                throw;
            }
            finally
            {
                if (closeRunspace)
                    CloseRunspace(runspace);
                Log.WriteEnd("GetShare");
            }
        }

        /// <summary>
        /// Works like GetShare but filters Win32_Share by local path, returning null when no share
        /// points at the path. If several shares point at it, only the first is used.
        /// </summary>
        private StorageSpaceFolderShare GetShareByPath (string path, Runspace runspace = null)
        {
            Log.WriteStart("GetShare");
            Log.WriteInfo("Path: {0}", path);

            var closeRunspace = runspace == null;

            try
            {
                if (runspace == null)
                    runspace = OpenRunspace();

                var cmd=new Command ("Get-CimInstance");
                cmd.Parameters.Add ("Class", "Win32_Share");
                cmd.Parameters.Add ("Filter", string.Format("Path='{0}'", EscapeWqlString(path)));

                var resultObj=ExecuteCommandSkipErrors(runspace, cmd);

                if (!resultObj.Any ())
                    return null;

                return CreateShareEntity (resultObj[0]);
            }
            catch (Exception ex)
            {
                Log.WriteError (ex);
                throw;
            }
            finally
            {
                if (closeRunspace)
                    CloseRunspace(runspace);
                Log.WriteEnd("GetShare");
            }
        }

        /// <summary>
        /// Removes the windows share if exists
        /// </summary>
        public void RemoveShare (string fileServer, string path)
        {
            Log.WriteStart("RemoveShare");
            Log.WriteInfo("Share path : {0}", path);

            try
            {
                SetRemoteServer(fileServer);

                // Called without a runspace, so the lookup opens and closes its own. A path with
                // no share throws instead of succeeding quietly.
                var shareInfo=GetShareByPath(path);
                if (shareInfo is null)
                    throw new Exception($"Can't find share with path {path} (file server {fileServer})");

                // The WQL filter is built first and then single-quoted as one PowerShell argument.
                // The matching Win32_Share instance is piped to Remove-CimInstance, which deletes
                // the share.
                string[] scripts = new string[]
                {
                    $@"Get-CimInstance -Class Win32_Share -Filter '{PowerShellQuote.InSingleQuotes("Caption='" + EscapeWqlString(shareInfo.Name) + "'")}' | Remove-CimInstance"
                };
                ExecuteScript(scripts);
            }
            catch (Exception ex)
            {
                Log.WriteError (ex);
                throw;
            }
            finally
            {
                Log.WriteEnd("RemoveShare");
            }
        }

        /// <summary>
        /// Backslashes are doubled before quotes are escaped; in the reverse order, the backslash
        /// added before a quote would itself be doubled. For example, "D:\Data\O'Brien" becomes
        /// "D:\\Data\\O\'Brien", and null becomes an empty string.
        /// </summary>
        private static string EscapeWqlString (string value)
        {
            return (value ?? string.Empty).Replace("\\", "\\\\").Replace("'", "\\'");
        }

        /// <summary>
        /// Gets a new object instance from PowerShell PSObject data.
        /// </summary>
        /// <param name="psObject"></param>
        /// <returns></returns>
        private StorageSpaceFolderShare CreateShareEntity (PSObject psObject)
        {
            StorageSpaceFolderShare share = new StorageSpaceFolderShare();
            share.Name=Convert.ToString (GetPSObjectProperty (psObject, "Caption"));
            share.Path=Convert.ToString (GetPSObjectProperty (psObject, "Path"));
            // The UNC path uses the host FQDN and the share name, for example
            // "\\fs01.corp.local\Docs$".
            share.UncPath=string.Format ("\\\\{0}\\{1}", GetFqdn (), share.Name);

            return share;
        }

        /// <summary>
        /// Switches access-based enumeration for the share at path by setting
        /// FolderEnumerationMode. Force is set so that Set-SmbShare does not ask for confirmation.
        /// </summary>
        public void ShareSetAbeState (string fileServer, string path, bool enabled)
        {
            Log.WriteStart ("ShareSetAbeState");
            Log.WriteInfo ("Path: {0}", path);

            Runspace runSpace=null;
            try
            {
                SetRemoteServer (fileServer);
                runSpace=OpenRunspace ();

                var share=GetShareByPath (path, runSpace);
                if (share==null)
                    throw new Exception (string.Format ("Share by path '{0}' not found", path));

                var cmd=new Command ("Set-SmbShare");
                cmd.Parameters.Add ("Name", share.Name);

                //AccessBased = 0;  Unrestricted = 1
                cmd.Parameters.Add ("FolderEnumerationMode", enabled
                    ? 0
                    : 1);
                cmd.Parameters.Add ("Force", true);

                ExecuteCommandSkipErrors(runSpace, cmd);
            }
            catch (Exception ex)
            {
                Log.WriteError (ex);
                throw;
            }
            finally
            {
                CloseRunspace(runSpace);
                Log.WriteEnd("ShareSetAbeState");
            }
        }

        /// <summary>
        /// Returns false when the share exists but Get-SmbShare returns nothing. Otherwise it
        /// returns true only when the FolderEnumerationMode value turns into the text "0".
        /// </summary>
        public bool ShareGetAbeState (string fileServer, string path)
        {
            Log.WriteStart ("ShareGetAbeState");
            Log.WriteInfo ("Path: {0}", path);

            Runspace runSpace=null;
            try
            {
                SetRemoteServer (fileServer);
                runSpace=OpenRunspace ();

                var share=GetShareByPath(path, runSpace);
                if (share==null)
                    throw new Exception ("Share by path '" + path + "' not found");

                var smbShare=GetSmbShare (share.Name, runSpace);
                if (smbShare==null)
                    return false;

                var result=GetPSObjectProperty (smbShare, "FolderEnumerationMode");

                return result.ToString ()=="0"; //AccessBased = 0;  Unrestricted = 1
            }
            catch (Exception ex)
            {
                Log.WriteError (ex);
                throw;
            }
            finally
            {
                CloseRunspace(runSpace);
                Log.WriteEnd("ShareGetAbeState");
            }
        }

        protected PSObject GetSmbShare (string shareName, Runspace runspace)
        {
            var cmd=new Command ("Get-SmbShare");
            cmd.Parameters.Add ("Name", shareName);

            return ExecuteCommandSkipErrors(runspace, cmd).FirstOrDefault();
        }

        protected Collection<PSObject> GetSmbShareAccess (string shareName, Runspace runspace)
        {
            var cmd=new Command ("Get-SmbShareAccess");
            cmd.Parameters.Add ("Name", shareName);

            return ExecuteCommandSkipErrors(runspace, cmd);
        }

        protected Collection<PSObject> RevokeSmbShareAccess (string shareName, string accountName, Runspace runspace)
        {
            var cmd=new Command ("Revoke-SmbShareAccess");
            cmd.Parameters.Add ("Name", shareName);
            cmd.Parameters.Add ("AccountName", accountName);

            return ExecuteCommandSkipErrors(runspace, cmd);
        }

        protected Collection<PSObject> GrantSmbShareAccess (string shareName, string accountName, string accessRight, Runspace runspace)
        {
            var cmd=new Command ("Grant-SmbShareAccess");
            cmd.Parameters.Add ("Name", shareName);
            cmd.Parameters.Add ("AccountName", accountName);
            cmd.Parameters.Add ("AccessRight", accessRight);

            return ExecuteCommandSkipErrors(runspace, cmd);
        }

        /// <summary>
        /// Sets EncryptData on the share found at path. Force is set so that Set-SmbShare does not
        /// ask for confirmation.
        /// </summary>
        public void ShareSetEncyptDataAccess (string fileServer, string path, bool enabled)
        {
            Log.WriteStart ("ShareSetEncyptDataAccess");
            Log.WriteInfo ("Path: {0}", path);

            Runspace runSpace=null;
            try
            {
                SetRemoteServer (fileServer);
                runSpace=OpenRunspace ();

                var share=GetShareByPath (path, runSpace);
                if (share==null)
                    throw new Exception (string.Format ("Share by path '{0}' not found", path));

                var cmd=new Command ("Set-SmbShare");
                cmd.Parameters.Add ("Name", share.Name);
                cmd.Parameters.Add ("EncryptData", enabled);
                cmd.Parameters.Add ("Force", true);

                ExecuteCommandSkipErrors(runSpace, cmd);
            }
            catch (Exception ex)
            {
                Log.WriteError (ex);
                throw;
            }
            finally
            {
                CloseRunspace(runSpace);
                Log.WriteEnd("ShareSetEncyptDataAccess");
            }
        }

        /// <summary>
        /// Returns false when Get-SmbShare returns nothing. Otherwise it casts the EncryptData
        /// property directly to bool.
        /// </summary>
        public bool ShareGetEncyptDataAccessStatus (string fileServer, string path)
        {
            Log.WriteStart ("ShareGetEncyptDataAccessStatus");
            Log.WriteInfo ("Path: {0}", path);

            Runspace runSpace=null;
            try
            {
                SetRemoteServer (fileServer);
                runSpace=OpenRunspace ();

                var share=GetShareByPath (path, runSpace);
                if (share==null)
                    throw new Exception (string.Format ("Share by path '{0}' not found", path));

                var smbShare=GetSmbShare (share.Name, runSpace);
                if (smbShare==null)
                    return false;

                var result=GetPSObjectProperty (smbShare, "EncryptData");

                return (bool) result;
            }
            catch (Exception ex)
            {
                Log.WriteError (ex);
                throw;
            }
            finally
            {
                CloseRunspace(runSpace);
                Log.WriteEnd("ShareGetEncyptDataAccessStatus");
            }
        }

        /// <summary>
        /// Attaches an FSRM threshold to the folder's quota: at limitPercent of the limit, an
        /// e-mail with fixed subject and body goes to the given address.
        /// </summary>
        private void SetQuotaThreshold(string email,int? limitPercent,string path)
        {
          
            // Either condition makes the call return silently, which is how callers skip the
            // threshold step entirely.
            if (string.IsNullOrEmpty(path) || limitPercent==null)
                return;

            Log.WriteStart ("SetQuotaThreshold");
            Log.WriteInfo("Path: {0}", path);
            
            try
            {
                // The three lines build the e-mail action, wrap it in a threshold at the given
                // percentage, and apply it with Set-FsrmQuota. They run in one script because each
                // line uses the variable set by the line before.
                string[] scripts = new string[]
                {

                   $@"$Action = New-FsrmAction Email -MailTo '{PowerShellQuote.InSingleQuotes(email)}' -Subject ""Warning: Approaching storage limit"" -Body ""You are about to reach the end of your available storage.""",
                   $"$Threshold = New-FsrmQuotaThreshold -Percentage {limitPercent} -Action $Action",
                   $@"Set-FsrmQuota -Path '{PowerShellQuote.InSingleQuotes(path)}' -Threshold $Threshold",

                };
                ExecuteScript(scripts);
            }
            catch (Exception ex)
            {
                Log.WriteError (ex);
                throw;
            }
            finally
            {
                Log.WriteEnd("SetQuotaThreshold");
            }
        }

        #endregion

        /// <summary>
        /// Selects the server and delegates to the inherited Search, passing null as its third
        /// argument.
        /// </summary>
        public SystemFile[] Search(string fileServer, string searchText, string[] searchPaths, bool recursive)
        {
            SetRemoteServer(fileServer);

            return Search(searchText, searchPaths, null, recursive);
        }

        /// <summary>
        /// Adds the folder to the SystemIndex crawl scope of Windows Search. The search manager is
        /// created in this process, and RemoteServer is not passed to it.
        /// </summary>
        public void AddPathToSearchIndex(string fileServer, string fullPath)
        {
            try
            {
                SetRemoteServer(fileServer);

                string includeUrl = new Uri(fullPath).ToString();

                //Instantiate the CSearchManager class
                Microsoft.Search.Interop.CSearchManager SearchManager = new Microsoft.Search.Interop.CSearchManagerClass();

                //Specify an index table
                Microsoft.Search.Interop.ISearchCatalogManager catalogManager = SearchManager.GetCatalog("SystemIndex");
                Microsoft.Search.Interop.ISearchCrawlScopeManager crawlManager = catalogManager.GetCrawlScopeManager();

                //Includes scope in the index space
                if (crawlManager.IncludedInCrawlScope(includeUrl) == 0)
                {
                    // The rule is added and saved only when the URL is not yet in the crawl scope.
                    // The arguments are the URL, include (1), override child rules (1) and follow
                    // flags (0).
                    crawlManager.AddUserScopeRule(includeUrl, 1, 1, 0);

                    crawlManager.SaveAll();
                }
            }
            catch (Exception ex)
            {
                // Every failure is rethrown with the message "WindowsSearchException" and the
                // cause as its inner exception. UpdateStorageSettings catches this and only logs
                // it.
                throw new Exception("WindowsSearchException", ex);
            }
        }

        #region Storage Spaces Direct methods

        /// <summary>
        /// From here through IsClusterSharedVolume, every method throws NotImplementedException.
        /// They are virtual, so a derived class can supply the Storage Spaces Direct operations.
        /// </summary>
        public virtual List<StoragePool> GetStoragePools (string remoteServer, string namePattern)
        {
            throw new NotImplementedException();
        }

        public virtual void TestRemoteConnection (string remoteServer)
        {
            throw new NotImplementedException();
        }

        public virtual bool TestPoolName (string remoteServer, string poolName)
        {
            throw new NotImplementedException();
        }

        public virtual List<StorageTier> GetStorageTiers ()
        {
            throw new NotImplementedException();
        }

        public virtual List<StorageTier> GetVolumeStorageTiers (string name)
        {
            throw new NotImplementedException ();
        }

        public virtual VirtualDisk GetVirtualDisk (string name)
        {
            throw new NotImplementedException ();
        }

        public virtual StorageTierSize GetStorageTierSize (string name)
        {
            throw new NotImplementedException ();
        }

        public virtual Volume[] GetVolume (string name)
        {
            throw new NotImplementedException ();
        }

        public virtual void CreateVolume (string name, bool isCSV, string fileSystem, string storagePool, string size, string resiliency)
        {
            throw new NotImplementedException ();
        }

        public virtual void RemoveVirtualDisk (string name)
        {
            throw new NotImplementedException ();
        }

        public virtual void RenameVolume (string name, string newName)
        {
            throw new NotImplementedException ();
        }

        public virtual void ResizeStorageTiers (string name, long performanceSize, long capacitySize)
        {
            throw new NotImplementedException ();
        }

        public virtual void ResizeVirtualDisk (string name, long size)
        {
            throw new NotImplementedException ();
        }

        public virtual List<StoragePerformanceInfo> GetPerformanceInfo ()
        {
            throw new NotImplementedException ();
        }

        public virtual bool IsFileServer (string remoteServer, string fileServer)
        {
            throw new NotImplementedException ();
        }

        public virtual List<ClusterResource> GetClusterResources (string resourceName="*")
        {
            throw new NotImplementedException();
        }

        public virtual void MoveResourceToFileServer (string resourceName, string fileServer)
        {
            throw new NotImplementedException ();
        }

        public virtual string GetClusterStoragePath ()
        {
            throw new NotImplementedException ();
        }

        public virtual bool IsClusterSharedVolume (string volumeName)
        {
            throw new NotImplementedException ();
        }

        /// <summary>
        /// A missing folder gives 0 instead of an error; otherwise the files in the folder are
        /// counted.
        /// </summary>
        public int GetFolderFilesCount(string fileServer, string fullPath)
        {
            SetRemoteServer(fileServer);
            Log.WriteStart("GetFolderFilesCount");
            Log.WriteInfo("FullPath : {0}", fullPath);
            if (!DirectoryExists(fullPath))
                return 0;
            return GetDirectoryFilesCount(fullPath);
        }

        /// <summary>
        /// Makes sure the FTP folder exists, then sets the account's NTFS rights on it from CanRead
        /// and CanWrite. Rights on a previous folder are removed when a different path is given.
        /// </summary>
        public void CreateOrUpdateFtpFolder(FtpAccount account, string oldPath, string usersOU, string groupsOU)
        {
            //create folder it not exists
            if (!FileUtils.DirectoryExists(account.Folder))
            {
                FileUtils.CreateDirectory(account.Folder);
            }

            // An account that can neither read nor write loses its rights on the folder, and the
            // method returns without touching oldPath.
            if (account.CanRead == false && account.CanWrite == false)
            {
                SecurityUtils.RemoveNtfsPermissions(account.Folder, account.Name, ServerSettings, usersOU, groupsOU);
                return;
            }

            // grant permissions
            NTFSPermission permission = account.CanRead ? NTFSPermission.Read : NTFSPermission.Write;
            // Read alone maps to Read and write alone to Write, while read and write together
            // become Modify.
            if (account.CanRead && account.CanWrite) { permission = NTFSPermission.Modify; }

            // Root shares are never changed. The old path is cleared only when one is given and it
            // is not a root share.
            if (!string.IsNullOrEmpty(oldPath) && !IsRootShare(oldPath))
                SecurityUtils.RemoveNtfsPermissions(oldPath, account.Name, ServerSettings, usersOU, groupsOU);

            if (!IsRootShare(account.Folder))
            {
               SecurityUtils.GrantNtfsPermissions(account.Folder, account.Name, permission, true, true, ServerSettings, usersOU, groupsOU);
            }
        }

        /// <summary>
        /// True for a UNC path whose last segment is a hidden share: "\\fs01\Data$" and
        /// "\\fs01\Data$\" match, but "\\fs01\Data$\Users" and "D:\Data$" do not.
        /// </summary>
        private static bool IsRootShare(string path)
        {
            return path.StartsWith("\\\\", StringComparison.InvariantCultureIgnoreCase) && (path.EndsWith('$') || path.EndsWith("$\\", StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>
        /// Clears RemoteServer so that the base lookup always runs against the local host.
        /// </summary>
        public override UserPermission[] GetGroupPermissions(string path, UserPermission[] users, string usersOU)
        {
            RemoteServer = null;

            return base.GetGroupPermissions(path, users, usersOU);
        }
        /// <summary>
        /// Grants on the local host; inheritance is kept and the folder is not protected. Any
        /// non-empty error string from the grant makes the method throw, with all errors joined by
        /// commas.
        /// </summary>
        public override void GrantGroupPermissions(string path, UserPermission[] users, string usersOU, bool resetChildPermissions)
        {
            RemoteServer = null;

            var errors = GrantGroupNtfsPermissions(path, users, resetChildPermissions, ServerSettings, usersOU, null, false, true);

            if (errors != null)
            {
                if (errors.Any(x => !string.IsNullOrEmpty(x)))
                {
                    throw new InvalidOperationException(string.Join(", ", errors));
                }
            }
        }
        #endregion
        
        #region Audit rules
        /// <summary>
        /// The two audit-rule members below are explicit IElraLia implementations that pass their
        /// arguments straight to the Windows2012 base methods.
        /// </summary>
        FileAuditRule[] IElraLia.GetAuditRules(string path)
        {
            return base.GetAuditRules(path);
        }
        void IElraLia.AddAuditRulesIfNotExists(string path, FileAuditRule[] fileAuditRules, bool isProtected, bool preserveInheritance)
        {
            base.AddAuditRulesIfNotExists(path, fileAuditRules, isProtected, preserveInheritance);
        }
        #endregion
    }
}
