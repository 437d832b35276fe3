/*
 * Wraps Entra PIM role-assignment calls so that Graph OData errors come back as business
 * exceptions, and provides the file and PST helpers used when exporting a mailbox to a PST
 * archive. Each public method that opens a PST first loads the embedded Aspose.Email license, then
 * opens the file read-only or writable, does one job and disposes the file before returning, so no
 * PST handle is kept between calls. Folders are mirrored from EWS by following ParentFolderId
 * links through the folder-change array. A folder whose name is already taken by a folder of
 * another kind gets a name with a kind suffix. Export progress is kept as item ids appended one
 * per line to a ".process" file, which GetExportMailboxProcessStateHash reads back into a set.
 */
using System.Reflection;
using Aspose.Email.Mapi;
using Aspose.Email.Storage.Pst;
using Microsoft.Graph.Models.ODataErrors;
using TalleRex.Core.Providers.MicrosoftOnline.Api;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Helpers;
using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.EntraRolesPim;
using TalleRex.Providers.Base.MicrosoftOnlineServices.PartnerCenter.Gdap;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Teams;
using TalleRex.Providers.Base.SharePointOnlineServices;
using DelegatedAdminRelationship = TalleRex.Providers.Base.MicrosoftOnlineServices.PartnerCenter.Gdap.DelegatedAdminRelationship;

namespace TalleRex.Core.Providers.MicrosoftOnline;

public partial class MicrosoftOnlineServices :
    ExchangeOnlineService, IMicrosoftOnlineServices, ISharePointOnlineService, IExchangeOnlineServer, ITeamsService
{
    #region Entra Role PIM
    /// <summary>
    /// Returns whatever the PIM client reports as expired for the principal; Graph errors are
    /// translated by EntraRoleAction.
    /// </summary>
    public EntraRoleAssignment[] GetExpiredRoleAssignments(OrganizationO365Settings settings, string userPrincipalId)
    {
        return EntraRoleAction(settings,
            client => client.GetExpiredRoleAssignments(userPrincipalId));
    }
    /// <summary>
    /// Forwards to the PIM client unchanged; a null endDateTime is passed through as null.
    /// </summary>
    public void CreateRoleAssignment(
        OrganizationO365Settings settings,
        string userPrincipalId,
        string roleDefinitionId,
        string justification,
        DateTimeOffset startDateTime,
        DateTimeOffset? endDateTime
        )
    {
        EntraRoleAction(settings,
            client => client.CreateRoleAssignment(userPrincipalId, roleDefinitionId, justification, startDateTime, endDateTime));
    }
    public void UpdateRoleAssignment(
        OrganizationO365Settings settings,
        string userPrincipalId,
        string roleDefinitionId,
        string justification,
        DateTimeOffset startDateTime,
        DateTimeOffset? endDateTime
    )
    {
        EntraRoleAction(settings,
            client => client.UpdateRoleAssignment(userPrincipalId, roleDefinitionId, justification, startDateTime, endDateTime));
    }

    /// <summary>
    /// Update a role assignment for the given duration in minutes.
    /// </summary>
    /// <param name="settings"></param>
    /// <param name="userPrincipalId"></param>
    /// <param name="roleDefinitionId"></param>
    /// <param name="justification"></param>
    /// <param name="durationInMinutes"></param>
    public void UpdateRoleAssignment(
        OrganizationO365Settings settings,
        string userPrincipalId,
        string roleDefinitionId,
        string justification,
        int durationInMinutes)
    {
        // The minute count becomes a TimeSpan for the duration overload, for example 90 gives 1
        // hour 30 minutes.
        EntraRoleAction(settings,
            client => client.UpdateRoleAssignment(userPrincipalId, roleDefinitionId, justification, TimeSpan.FromMinutes(durationInMinutes)));
    }

    /// <summary>
    /// Only the end is supplied here; the start of the existing assignment is left to the client,
    /// and a null endDateTime is forwarded as is.
    /// </summary>
    public void ExtendRoleAssignment(
        OrganizationO365Settings settings,
        string userPrincipalId,
        string roleDefinitionId,
        string justification,
        DateTimeOffset? endDateTime
    )
    {
        EntraRoleAction(settings,
            client => client.ExtendRoleAssignment(userPrincipalId, roleDefinitionId, justification, endDateTime));
    }
    public void UpdateRoleEligibility(
        OrganizationO365Settings settings,
        string userPrincipalId,
        string roleDefinitionId,
        string justification,
        DateTimeOffset startDateTime,
        DateTimeOffset? endDateTime
    )
    {
        EntraRoleAction(settings,
            client => client.UpdateRoleEligibility(userPrincipalId, roleDefinitionId, justification, startDateTime, endDateTime));
    }

    /// <summary>
    /// Builds a new PIM client from the settings on every call, runs the action and returns its
    /// result. Client creation sits inside the try, so its Graph failures are translated too. An
    /// ODataError thrown directly, or wrapped one level deep as the InnerException of another
    /// exception, is rethrown as the exception built by GetBusinessErrorException. Any other
    /// exception, including an ODataError nested deeper, propagates unchanged.
    /// </summary>
    private T EntraRoleAction<T>(OrganizationO365Settings settings, Func<MicrosoftGraphApiClientEntraRolesPim, T> action)
    {
        try
        {
            var client = GetGraphEntraRolesClient(settings);
            return action(client);
        }
        catch (ODataError e)
        {
            // Throwing the returned exception starts a new stack trace, so the Graph stack is only
            // reachable through whatever that exception carries.
            throw e.GetBusinessErrorException();
        }
        catch (Exception e) when (e.InnerException is ODataError eInner)
        {
            throw eInner.GetBusinessErrorException();
        }
    }

    /// <summary>
    /// Void counterpart of the generic overload with the same error translation, used by the PIM
    /// calls that return nothing.
    /// </summary>
    private void EntraRoleAction(OrganizationO365Settings settings, Action<MicrosoftGraphApiClientEntraRolesPim> action)
    {
        try
        {
            var client = GetGraphEntraRolesClient(settings);
            action(client);
        }
        catch (ODataError e)
        {
            throw e.GetBusinessErrorException();
        }
        catch (Exception e) when (e.InnerException is ODataError eInner)
        {
            throw eInner.GetBusinessErrorException();
        }
    }
    #endregion

    #region archive helpers
    //Aspose helpers
    public void CheckAsposeEmailLicense()
    {
        // Throws ApplicationException when the license resource is absent, so callers can check
        // licensing before starting an export.
        InitialAsposeEmailLicense();
    }

    //FileHelper
    public bool FileExists(FileNameContainer fileNameWithPath)
    {
        // File.Exists returns false, rather than throwing, for a null, empty or inaccessible path.
        return File.Exists(fileNameWithPath.FileName);
    }

    public bool FilesExists(string folderName, string pattern)
    {
        // Searches only the top level of the folder, throws if the folder does not exist, and
        // returns true on the first match.
        return Directory.GetFiles(folderName, pattern).Any();
    }
    public void FileCreate(FileNameContainer fileNameWithPath)
    {
        // File.Create truncates an existing file to zero length; closing the returned stream at
        // once releases the handle so the file can be reopened later.
        File.Create(fileNameWithPath.FileName).Close();
    }

    public void FileDelete(FileNameContainer fileNameWithPath)
    {
        // File.Delete does nothing when the file is not there, but throws if the directory is
        // missing.
        File.Delete(fileNameWithPath.FileName);
    }

    public string[] GetFiles(string folderName, string pattern)
    {
        return Directory.GetFiles(folderName, pattern);
    }

    //pst package helpers 

    public void PersonalStorageTryOpen(FileNameContainer pstFileName)
    {
        // Opening writable and disposing at once only proves the file can be opened as a PST; any
        // failure surfaces as the Aspose exception.
        InitialAsposeEmailLicense();
        using PersonalStorage pst = PersonalStorage.FromFile(pstFileName.FileName, true);
    }

    /// <summary>
    /// Only processState 1 reads the file; any other value returns an empty set, so nothing is
    /// treated as already exported. With 1 the process file must exist, because FileMode.Open
    /// throws otherwise. Each line is one item id written by WriteExportMailboxProcessItem, and
    /// repeated ids collapse into one entry.
    /// </summary>
    public HashSet<string> GetExportMailboxProcessStateHash(string processInfoFileName, int processState)
    {
        HashSet<string> hash = new ();
        if (processState != 1) return hash;
        using FileStream fs = File.Open(processInfoFileName, FileMode.Open);
        using StreamReader sr = new(fs);
        while (!sr.EndOfStream)
        {
            hash.Add(sr.ReadLine()!);
        }
        return hash;
    }

    public void PersonalStorageCreate(FileNameContainer pstFileName)
    {
        // Creates a Unicode-format PST and closes it when the method ends.
        InitialAsposeEmailLicense();
        using PersonalStorage pst = PersonalStorage.Create(pstFileName.FileName, FileFormatVersion.Unicode);
    }

    public void PersonalStorageRootFolderAddSubFolder(string pstFileName, string folderName)
    {
        InitialAsposeEmailLicense();
        using PersonalStorage pst = PersonalStorage.FromFile(pstFileName, true);
        // The subfolder is created with the name given in the folderName argument.
        pst.RootFolder.AddSubFolder(folderName);
    }

    /// <summary>
    /// For each folder, the parent is looked up among the changes; when found, the whole ancestor
    /// chain is created first and the folder is added under it. Folders whose parent is not among
    /// the changes go directly under the primary mailbox folder. Existing folders are reused, so
    /// repeated calls do not duplicate them, and ancestors are created on demand whatever the order
    /// of the array.
    /// </summary>
    public void CreateFoldersInPst(string pstFileName, EwsFolder[] folders, EwsFolderChange[] foldersChanges, string primaryPstMailboxFolder)
    {
        InitialAsposeEmailLicense();
        using var pst = PersonalStorage.FromFile(pstFileName, true);
        // The primary mailbox folder must already exist under the PST root, for example added by
        // PersonalStorageRootFolderAddSubFolder; the result is used without a null check.
        var psRootFolder = pst.RootFolder.GetSubFolder(primaryPstMailboxFolder);
        foreach (var folder in folders)
        {
            var parentFolderChanges = foldersChanges.FirstOrDefault(f => f.FolderId.Equals(folder.ParentFolderId));
            FolderInfo? parentFolder = null;
            if (parentFolderChanges != null)
            { 
                parentFolder = AddPstFolderWithPathIfNotExists(psRootFolder, parentFolderChanges.Folder, foldersChanges);
            }

            AddPstSubfolderFolderIfNotExists(parentFolder ?? psRootFolder, folder);
        }
    }

    public string? GetFolderIdFromPst(string pstFileName, string primaryPstMailboxFolder, EwsFolderChange[] foldersChanges, EwsFolder fcFolder)
    {
        InitialAsposeEmailLicense();
        // Opened read-only because this method only looks folders up.
        using var pst = PersonalStorage.FromFile(pstFileName, false);

        var psRootFolder = pst.RootFolder.GetSubFolder(primaryPstMailboxFolder);
        var parentFolderChanges =
            foldersChanges.FirstOrDefault(f => f.FolderId.Equals(fcFolder.ParentFolderId));
        FolderInfo? parentFolder = null;
        if (parentFolderChanges != null)
        {
            // Returns null if any ancestor is missing, in which case the lookup below falls back
            // to the primary mailbox folder instead of failing.
            parentFolder = GetPstFolderWithPath(psRootFolder, parentFolderChanges.Folder, foldersChanges);
        }

        var folder = GetPstExistingSubFolder(parentFolder ?? psRootFolder, fcFolder);

        // EntryIdString is the id that the Add methods later pass to GetFolderById; null when no
        // matching folder exists.
        return folder?.EntryIdString;
    }

    public void AddMessageToPstFolder(string pstFileName, string folderIdFromPst, string folderClass, byte[] mapiMessage)
    {
        InitialAsposeEmailLicense();
        using var pst = PersonalStorage.FromFile(pstFileName, true);
        using var ms = new MemoryStream(mapiMessage);

        var folder = pst.GetFolderById(folderIdFromPst);
        // The container class is set again before every add, overwriting whatever class the folder
        // had.
        folder.ChangeContainerClass(folderClass);
        // The mail bytes are parsed as a MAPI message and stored with AddMessage.
        var message = MapiMessage.Load(ms);
        folder.AddMessage(message);
    }

    public void AddCalendarToPstFolder(string pstFileName, string folderIdFromPst,
        string folderClass, byte[] calendar)
    {
        InitialAsposeEmailLicense();
        using var pst = PersonalStorage.FromFile(pstFileName, true);
        using var ms = new MemoryStream(calendar);

        var folder = pst.GetFolderById(folderIdFromPst);
        folder.ChangeContainerClass(folderClass);
        var message = MapiMessage.Load(ms);
        // The calendar item is added as a raw MapiMessage, whereas AddItemToPstFolder converts it
        // with ToMapiMessageItem first.
        folder.AddMapiMessageItem(message);
    }

    public void AddContactToPstFolder(string pstFileName, string folderIdFromPst,
    string folderClass, byte[] contact)
    {
        InitialAsposeEmailLicense();
        using var pst = PersonalStorage.FromFile(pstFileName, true);
        using var ms = new MemoryStream(contact);

        var folder = pst.GetFolderById(folderIdFromPst);
        folder.ChangeContainerClass(folderClass);
        // Contact bytes are read as a vCard, not as a MAPI message.
        var message = MapiContact.FromVCard(ms);
        folder.AddMapiMessageItem(message);
    }

    public void AddTaskToPstFolder(string pstFileName, string folderIdFromPst,
    string folderClass, byte[] task)
    {
        InitialAsposeEmailLicense();
        using var pst = PersonalStorage.FromFile(pstFileName, true);
        using var ms = new MemoryStream(task);

        var folder = pst.GetFolderById(folderIdFromPst);
        folder.ChangeContainerClass(folderClass);
        var message = MapiMessage.Load(ms);
        folder.AddMapiMessageItem(message);
    }

    /// <summary>
    /// Opens the PST once for the whole batch and caches folders by id, so each distinct FolderId
    /// is resolved only once. After each item is stored, its MessageId is appended to the process
    /// file. An item that throws is therefore not recorded, and the items before it stay recorded
    /// for a later run to skip.
    /// </summary>
    public void AddItemsToPst(string pstFileName, MessageForSavingToPst[] mapiMessages)
    {
        InitialAsposeEmailLicense();
        using var pst = PersonalStorage.FromFile(pstFileName, true);
        var foldersDictionary = new Dictionary<string, FolderInfo>();
        foreach (var m in mapiMessages)
        {
            using var ms = new MemoryStream(m.Message);

            FolderInfo folder;
            if (foldersDictionary.ContainsKey(m.FolderId))
            {
                folder = foldersDictionary[m.FolderId];
            } //go thru the dictionary and add folder if doesn't exist
            else
            {
                folder = foldersDictionary[m.FolderId] =
                    pst.GetFolderById(m.FolderId);
            }

            // Runs for every item even when the folder came from the cache, so the last item's
            // class is the one that stays on the folder.
            folder.ChangeContainerClass(m.FolderClass);
            AddItemToPstFolder(folder, m, ms);
            // The process file sits beside the PST, for example "box.pst" gives "box.pst.process",
            // and it is reopened for every item.
            var fileProcessNameContainer = new FileNameContainer { FileName = pstFileName + ".process"};
            WriteExportMailboxProcessItem(fileProcessNameContainer, m.MessageId);
        }
    }

    /// <summary>
    /// Routes a fetched message to the matching Aspose API based on its message class.
    /// Contact, calendar and task items are added as MAPI message items, while mail and
    /// unrecognised classes become a plain <see cref="MapiMessage"/>.
    /// </summary>
    private static void AddItemToPstFolder(FolderInfo folder, MessageForSavingToPst item, Stream stream)
    {
        // IsMapiMessage wins over MessageClass: such an item is always loaded as a MAPI message
        // and added with AddMessage.
        if (item.IsMapiMessage)
        {
            folder.AddMessage(MapiMessage.Load(stream));
            return;
        }

        // A null class becomes empty, which matches no base class and so falls through to the mail
        // branch.
        var messageClass = item.MessageClass ?? string.Empty;
        if (IsMessageClassOf(messageClass, "IPM.Contact"))
        {
            folder.AddMapiMessageItem(MapiContact.FromVCard(stream));
        }
        else if (IsMessageClassOf(messageClass, "IPM.Appointment") || IsMessageClassOf(messageClass, "IPM.Task"))
        {
            folder.AddMapiMessageItem(MapiMessage.Load(stream).ToMapiMessageItem());
        }
        else
        {
            // Mail (IPM.Note) or any unclassified item kind.
            folder.AddMessage(MapiMessage.Load(stream));
        }
    }

    /// <summary>
    /// Matches the exact class or a dotted subclass, ignoring case: "IPM.Task.Custom" matches
    /// "IPM.Task" but "IPM.Tasks" does not.
    /// </summary>
    private static bool IsMessageClassOf(string messageClass, string baseClass)
        => messageClass.Equals(baseClass, StringComparison.OrdinalIgnoreCase)
           || messageClass.StartsWith(baseClass + ".", StringComparison.OrdinalIgnoreCase);

    public void WriteExportMailboxProcessItem(FileNameContainer processInfoFileName, string itemId)
    {
        // FileMode.Append creates the file if it is missing, and disposing the writer flushes the
        // line before returning.
        using var fs = new FileStream(processInfoFileName.FileName, FileMode.Append);
        using var sw = new StreamWriter(fs);
        sw.WriteLine(itemId);
    }

    public void ChangePstFolderClass(string pstFileName, string folderIdFromPst, string folderClass)
    {
        InitialAsposeEmailLicense();
        using var pst = PersonalStorage.FromFile(pstFileName, true);
        pst.GetFolderById(folderIdFromPst).ChangeContainerClass(folderClass);
    }

    public int GetPstFolderItemsCount(string pstFileName, string folderIdFromPst)
    {
        InitialAsposeEmailLicense();
        using var pst = PersonalStorage.FromFile(pstFileName, false);
        // Opened read-only; returns the number of items the PST reports for the folder.
        return pst.GetFolderById(folderIdFromPst).ContentCount;
    }

    public static void InitialAsposeEmailLicense()
    {
        // The license is an embedded manifest resource of this assembly and is applied again on
        // every call.
        var asm = Assembly.GetExecutingAssembly();
        const string resourceName =
            "TalleRex.Core.Providers.MicrosoftOnline.Aspose.Email.lic";

        using var stream = asm.GetManifestResourceStream(resourceName);
        if (stream != null)
        {
            try
            {
                new Aspose.Email.License().SetLicense(stream);
            }
            catch
            {
                throw;
            }
        }
        else
        {
            // A missing resource makes every PST helper fail here, before the PST file is touched.
            throw new ApplicationException("Aspose.Email license not exists");
        }
    }

    /// <summary>
    /// Walks the path from the topmost known ancestor down to ewsFolder, adding each missing level.
    /// Returns the PST folder matching ewsFolder itself, because that folder is the last entry in
    /// the path.
    /// </summary>
    private FolderInfo AddPstFolderWithPathIfNotExists(FolderInfo psRootFolder, EwsFolder ewsFolder,
        EwsFolderChange[] folderChangeCollection)
    {
        var listParentFolders = GetFoldersPathList(ewsFolder, folderChangeCollection);

        var parentFolder = psRootFolder;
        foreach (var folder in listParentFolders)
        {
            parentFolder = AddPstSubfolderFolderIfNotExists(parentFolder, folder);
        }

        return parentFolder;
    }

    /// <summary>
    /// Returns the existing folder when one matches by name and kind or by the alternate name.
    /// Otherwise it adds a folder, using the alternate name if the plain name is taken by a folder
    /// of another kind, and giving the folder class when one is known.
    /// </summary>
    private static FolderInfo AddPstSubfolderFolderIfNotExists(FolderInfo psFolder, EwsFolder ewsFolder)
    {
        var existingFolder = GetPstExistingSubFolder(psFolder, ewsFolder);
        if (existingFolder != null)
        {
            return existingFolder;
        }

        // A folder with the same name but a different class would shadow the typed folder,
        // so a deterministic alternate name is used instead.
        var subfolderName = psFolder.GetSubFolders().Any(f => PstFolderNameEquals(f.DisplayName, ewsFolder.DisplayName))
            ? PstAlternateFolderName(ewsFolder)
            : ewsFolder.DisplayName;

        return ewsFolder.FolderClass != null
            ? psFolder.AddSubFolder(subfolderName, ewsFolder.FolderClass)
            : psFolder.AddSubFolder(subfolderName);
    }

    private static FolderInfo? GetPstExistingSubFolder(FolderInfo psFolder, EwsFolder ewsFolder)
    {
        // A name match of another folder class means the folder was created under its alternate name.
        var subFolders = psFolder.GetSubFolders();
        // Only the first case-insensitive name match is considered.
        var nameMatch = subFolders.FirstOrDefault(f => PstFolderNameEquals(f.DisplayName, ewsFolder.DisplayName));
        // Kinds are compared by the second segment of the class, so "IPF.Note" and a null class
        // both count as "Note" and match.
        if (nameMatch == null || PstFolderKind(nameMatch.ContainerClass) == PstFolderKind(ewsFolder.FolderClass))
        {
            return nameMatch;
        }

        var alternateName = PstAlternateFolderName(ewsFolder);
        return subFolders.FirstOrDefault(f => PstFolderNameEquals(f.DisplayName, alternateName));
    }

    private static bool PstFolderNameEquals(string? pstFolderName, string folderName)
        => string.Equals(pstFolderName, folderName, StringComparison.OrdinalIgnoreCase);

    /// <summary>
    /// Returns the second dot-separated segment, so "IPF.Appointment" gives "Appointment" and
    /// "IPF.Contact.Custom" gives "Contact"; null, empty, "IPF" and "IPF." all give "Note".
    /// </summary>
    private static string PstFolderKind(string? folderClass)
    {
        if (string.IsNullOrEmpty(folderClass))
        {
            return "Note";
        }

        var parts = folderClass.Split('.');
        return parts.Length > 1 && parts[1].Length > 0 ? parts[1] : "Note";
    }

    private static string PstAlternateFolderName(EwsFolder ewsFolder)
    {
        var kind = PstFolderKind(ewsFolder.FolderClass);
        // For example, "Work" with class "IPF.Task" becomes "Work (Tasks)"; an unlisted kind is
        // used verbatim, so "IPF.Journal" gives "Work (Journal)".
        var kindName = kind switch
        {
            "Task" => "Tasks",
            "Appointment" => "Calendar",
            "Contact" => "Contacts",
            "Note" => "Mail",
            _ => kind
        };
        return $"{ewsFolder.DisplayName} ({kindName})";
    }

    /// <summary>
    /// Builds the path root-first. It starts with ewsFolder and prepends each parent found through
    /// ParentFolderId, stopping when a parent is not among the changes. For example, with C under B
    /// under A, all in the changes, the result is [A, B, C]. The list always ends with ewsFolder.
    /// </summary>
    private static List<EwsFolder> GetFoldersPathList(EwsFolder ewsFolder, EwsFolderChange[] folderChangeCollection)
    {
        var listParentFolders = new List<EwsFolder> { ewsFolder };
        var parentFolder = folderChangeCollection
            .FirstOrDefault(f => f.FolderId.Equals(ewsFolder.ParentFolderId));
        while (parentFolder != null)
        {
            listParentFolders.Insert(0, parentFolder.Folder);
            parentFolder = folderChangeCollection
                .FirstOrDefault(f => f.FolderId.Equals(parentFolder.Folder.ParentFolderId));
        }

        return listParentFolders;
    }

    /// <summary>
    /// Read-only counterpart of AddPstFolderWithPathIfNotExists: follows the same path but returns
    /// null at the first level that does not exist.
    /// </summary>
    private FolderInfo? GetPstFolderWithPath(FolderInfo psRootFolder, EwsFolder ewsFolder,
        EwsFolderChange[] foldersChanges)
    {
        var listParentFolders = GetFoldersPathList(ewsFolder, foldersChanges);

        var parentFolder = psRootFolder;
        foreach (var folder in listParentFolders)
        {
            var oldFolder = parentFolder;
            parentFolder = GetPstExistingSubFolder(oldFolder, folder);
            if (parentFolder == null)
            {
                return null;
            }
        }

        return parentFolder;
    }
    #endregion

    /// <summary>
    /// Builds a new GDAP client from the partner application credentials on every call and fetches
    /// all relationships. The result is converted by the GetDelegatedAdminRelationships overload
    /// that takes the fetched data.
    /// </summary>
    public async Task<DelegatedAdminRelationship[]> GetDelegatedAdminRelationships()
    {
        var delegatedAdminRelationshipExt = await new GraphRestApiClientGdap(
            TalleRexApplicationName,
            CSPartnerId,
            TalleRexApplicationClientId,
            TalleRexApplicationClientSecret,
            ApiAuthRefreshToken,
            HttpClientFactory
        ).GetDelegatedAdminsRelationShips();

        return GetDelegatedAdminRelationships(delegatedAdminRelationshipExt);
    }

    /// <summary>
    /// Same as the parameterless version, but the fetch is limited to the given tenant id.
    /// </summary>
    public async Task<DelegatedAdminRelationship[]> GetDelegatedAdminRelationships(string tenantId)
    {
        var delegatedAdminRelationshipExt = await new GraphRestApiClientGdap(
            TalleRexApplicationName,
            CSPartnerId,
            TalleRexApplicationClientId,
            TalleRexApplicationClientSecret,
            ApiAuthRefreshToken,
            HttpClientFactory
        ).GetDelegatedAdminsRelationShips(tenantId);
        return GetDelegatedAdminRelationships(delegatedAdminRelationshipExt);
    }
}
