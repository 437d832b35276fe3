/*
 * Client-side implementation of the personal-folder controller interface that turns each interface
 * call into an HTTP POST against a matching EnterpriseStorage/PersonalFolder route. Every
 * operation has two overloads: one that takes only the business arguments, and one that also
 * forwards an optional cancellation token and timeout to the base helper. Calls with several
 * arguments bundle them into an anonymous object, while calls with a single argument send that
 * value on its own. The class keeps no state of its own; the HTTP client factory and navigation
 * manager go straight to ProxyBase.
 */
using TalleRex.Core.WebPortal.Controllers.EnterpriseStorage;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.EnterpriseStorage;
using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.EnterpriseStorage;

/// <summary>
/// Because it implements IPersonalFolderController, the same interface the server controller
/// exposes, callers can use this proxy wherever that interface is expected, and each interface
/// change forces a matching method here.
/// </summary>
public class PersonalFolderProxy(
    IHttpClientFactory httpClientFactory,
    NavigationManager navigationManager)
    : ProxyBase<IPersonalFolderController>(httpClientFactory, navigationManager), IPersonalFolderController
{
    /// <summary>
    /// The route text is hard-coded, so it must stay in step with the controller's route and action
    /// name. The anonymous object takes its property names from the parameter names, so renaming a
    /// parameter also renames the field sent in the request body.
    /// </summary>
    public async Task  SetFolderAsPersonal(int orgItemId, int accountId, PersonalFolderBindExistingModel model)
    {
        await Post("EnterpriseStorage/PersonalFolder/SetFolderAsPersonal", new
            { orgItemId, accountId, model });
    }

    /// <summary>
    /// The nullable token and timeout are handed to Post exactly as received, so any handling of a
    /// null value is left to ProxyBase.
    /// </summary>
    public async Task  SetFolderAsPersonal(int orgItemId, int accountId, PersonalFolderBindExistingModel model, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("EnterpriseStorage/PersonalFolder/SetFolderAsPersonal", new
            { orgItemId, accountId, model }, cancellationToken, timeout);
    }

    /// <summary>
    /// Unlike the multi-argument calls, orgItemId is sent as a bare integer body rather than
    /// wrapped in an object, so the server action has to bind a single value.
    /// </summary>
    public async Task<string[]>  GetExistingFolders(int orgItemId)
    {
        return await Post<string[]>("EnterpriseStorage/PersonalFolder/GetExistingFolders", orgItemId);
    }

    public async Task<string[]>  GetExistingFolders(int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<string[]>("EnterpriseStorage/PersonalFolder/GetExistingFolders", orgItemId, cancellationToken, timeout);
    }

    /// <summary>
    /// This getter goes through PostNullable, while GetSharedFolders and GetPersonalFolders use
    /// Post&lt;T&gt;, so it relies on a different base helper for reading the response.
    /// </summary>
    public async Task<PersonalFolderUi>  GetPersonalFolder(int orgItemId, int accountId)
    {
        return await PostNullable<PersonalFolderUi>("EnterpriseStorage/PersonalFolder/GetPersonalFolder", 
            new { orgItemId, accountId } );
    }

    public async Task<PersonalFolderUi>  GetPersonalFolder(int orgItemId, int accountId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await PostNullable<PersonalFolderUi>("EnterpriseStorage/PersonalFolder/GetPersonalFolder", 
            new { orgItemId, accountId }, cancellationToken, timeout);
    }

    /// <summary>
    /// Unlike SetFolderAsPersonal, creation also sends packageId alongside the organisation and
    /// account ids.
    /// </summary>
    public async Task  AddPersonalFolder(int orgItemId, int packageId, int accountId, PersonalFolderCreationModel model)
    {
        await Post("EnterpriseStorage/PersonalFolder/AddPersonalFolder", 
            new { orgItemId, packageId, accountId, model} );
    }

    public async Task  AddPersonalFolder(int orgItemId, int packageId, int accountId, PersonalFolderCreationModel model, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("EnterpriseStorage/PersonalFolder/AddPersonalFolder", 
            new { orgItemId, packageId, accountId, model}, cancellationToken, timeout);
    }
    
    /// <summary>
    /// The whole PersonalFolderUi model is sent with the organisation and package ids but no
    /// account id, so the model object itself must carry whatever identifies the folder.
    /// </summary>
    public async Task  UpdatePersonalFolder(int orgItemId, int packageId, PersonalFolderUi model)
    {
        await Post("EnterpriseStorage/PersonalFolder/UpdatePersonalFolder", 
            new { orgItemId, packageId, model });
    }

    public async Task  UpdatePersonalFolder(int orgItemId, int packageId, PersonalFolderUi model, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("EnterpriseStorage/PersonalFolder/UpdatePersonalFolder", 
            new { orgItemId, packageId, model }, cancellationToken, timeout);
    }

    /// <summary>
    /// No body model is sent here; the three ids alone make up the request.
    /// </summary>
    public async Task  MakeShared(int orgItemId, int packageId, int accountId)
    {
        await Post("EnterpriseStorage/PersonalFolder/MakeShared", 
            new { orgItemId, packageId, accountId });
    }

    public async Task  MakeShared(int orgItemId, int packageId, int accountId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("EnterpriseStorage/PersonalFolder/MakeShared", 
            new { orgItemId, packageId, accountId }, cancellationToken, timeout);
    }

    /// <summary>
    /// The delete flag is passed through unchanged in the request body, so the server decides what
    /// true and false mean for the folder.
    /// </summary>
    public async Task  DeleteFolder(int orgItemId, int accountId, bool delete)
    {
        await Post("EnterpriseStorage/PersonalFolder/DeleteFolder", 
            new { orgItemId, accountId, delete });
    }

    public async Task  DeleteFolder(int orgItemId, int accountId, bool delete, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("EnterpriseStorage/PersonalFolder/DeleteFolder", 
            new { orgItemId, accountId, delete }, cancellationToken, timeout);
    }

    /// <summary>
    /// Only the organisation and account ids are sent, so the server works out which folder's
    /// permissions the call concerns.
    /// </summary>
    public async Task  FixFolderPermissions(int orgItemId, int accountId)
    {
        await Post("EnterpriseStorage/PersonalFolder/FixFolderPermissions", 
            new { orgItemId, accountId} );
    }

    public async Task  FixFolderPermissions(int orgItemId, int accountId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("EnterpriseStorage/PersonalFolder/FixFolderPermissions", 
            new { orgItemId, accountId }, cancellationToken, timeout);
    }

    /// <summary>
    /// The response is read as a UserSharedFolders object for the given organisation and account.
    /// </summary>
    public async Task<UserSharedFolders>  GetSharedFolders(int orgItemId, int accountId)
    {
        return await Post<UserSharedFolders>("EnterpriseStorage/PersonalFolder/GetSharedFolders", 
            new { orgItemId, accountId } );
    }

    public async Task<UserSharedFolders>  GetSharedFolders(int orgItemId, int accountId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<UserSharedFolders>("EnterpriseStorage/PersonalFolder/GetSharedFolders", 
            new { orgItemId, accountId }, cancellationToken, timeout);
    }

    /// <summary>
    /// The folder is identified by its name string, so the value must match the name the server
    /// knows.
    /// </summary>
    public async Task  RemoveSharedFolderAccess(int orgItemId, int accountId, string folderName)
    {
        await Post("EnterpriseStorage/PersonalFolder/RemoveSharedFolderAccess", 
            new { orgItemId, accountId, folderName} );
    }

    public async Task  RemoveSharedFolderAccess(int orgItemId, int accountId, string folderName, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("EnterpriseStorage/PersonalFolder/RemoveSharedFolderAccess", 
            new { orgItemId, accountId, folderName }, cancellationToken, timeout);
    }

    /// <summary>
    /// allowWrite travels with the folder name, so a single call both grants access and chooses its
    /// write level.
    /// </summary>
    public async Task  AddSharedFolderAccess(int orgItemId, int accountId, string folderName, bool allowWrite)
    {
        await Post("EnterpriseStorage/PersonalFolder/AddSharedFolderAccess", 
            new { orgItemId, accountId, folderName, allowWrite});
    }

    public async Task  AddSharedFolderAccess(int orgItemId, int accountId, string folderName, bool allowWrite, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("EnterpriseStorage/PersonalFolder/AddSharedFolderAccess", 
            new { orgItemId, accountId, folderName, allowWrite }, cancellationToken, timeout);
    }

    /// <summary>
    /// The filter object is posted as the entire body, and the reply is read as one page of
    /// PersonalFolderRow items wrapped in TablePagedDataUi.
    /// </summary>
    public async Task<TablePagedDataUi<PersonalFolderRow>>  GetPersonalFolders(EnterpriseStorageFoldersFilter filter)
    {
        return await Post<TablePagedDataUi<PersonalFolderRow>>("EnterpriseStorage/PersonalFolder/GetPersonalFolders", filter);
    }

    public async Task<TablePagedDataUi<PersonalFolderRow>>  GetPersonalFolders(EnterpriseStorageFoldersFilter filter, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<TablePagedDataUi<PersonalFolderRow>>("EnterpriseStorage/PersonalFolder/GetPersonalFolders", filter, cancellationToken, timeout);
    }

    /// <summary>
    /// Only accountId is sent, as a bare value with no organisation id, and the reply is read as a
    /// single boolean.
    /// </summary>
    public async Task<bool>  IsPersonalFolderMissingInFileSystem(int accountId)
    {
        return await Post<bool>("EnterpriseStorage/PersonalFolder/IsPersonalFolderMissingInFileSystem", accountId);
    }

    public async Task<bool>  IsPersonalFolderMissingInFileSystem(int accountId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<bool>("EnterpriseStorage/PersonalFolder/IsPersonalFolderMissingInFileSystem", accountId, cancellationToken, timeout);
    }
}
