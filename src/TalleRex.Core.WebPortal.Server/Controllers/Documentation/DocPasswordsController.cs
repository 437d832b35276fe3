/*
 * Exposes documentation passwords to the web portal as authenticated POST endpoints that forward
 * to the enterprise server proxies and convert results with WebMapper. Paged listings turn the UI
 * filter into a start row and page size, then wrap the returned items and total count in
 * TablePagedDataUi. Create and Update run several proxy calls in a fixed order: the password
 * record, then its access items, then the MFA secret; Create may first add a note and tag the
 * password with it. Get masks the MFA secret with a placeholder that Update treats as "unchanged".
 * Peer role checks go through the injected PeerRoleService.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Documentation;
using TalleRex.Core.WebPortal.Dto.Documentation.Notes;
using TalleRex.Core.WebPortal.Dto.Documentation.Passwords;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.EnterpriseServer.Base.Documentation.Access;
using TalleRex.EnterpriseServer.Base.Documentation.Notes;
using TalleRex.EnterpriseServer.Base.Documentation.Passwords;
using TalleRex.EnterpriseServer.Base.Documentation.Tags;
using TalleRex.EnterpriseServer.Base.Documentation.TaggedItems;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.ClientBuiltin;

namespace TalleRex.Core.WebPortal.Server.Controllers.Documentation;

/// <summary>
/// Every action requires an authenticated caller and is reached at
/// api/Documentation/DocPasswords/{action}, always with POST.
/// </summary>
[Authorize]
[ApiController]
[Route("api/Documentation/[controller]/[action]")]
public class DocPasswordsController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser, PeerRoleService peerRoleService) : ControllerBaseExt(proxies, authorizedUser), IDocPasswordsController
{
    /// <summary>
    /// Kept from the constructor parameter and used by Get, for the peer admin check, and by
    /// GetPasswordManagementButton, for the peer permission check.
    /// </summary>
    private PeerRoleService peerRoles = peerRoleService;

    /// <summary>
    /// Delete, Disable and Enable each pass the id to the matching proxy call and return nothing.
    /// </summary>
    [HttpPost]
    public async Task Delete(int id)
    {
        await Proxies.Passwords.DeletePasswordAsync(id);
    }


    [HttpPost]
    public async Task Disable(int id)
    {
        await Proxies.Passwords.DisablePasswordAsync(id);
    }

    [HttpPost]
    public async Task Enable(int id)
    {
        await Proxies.Passwords.EnablePasswordAsync(id);
    }
    
    [HttpPost]
    public async Task<TablePagedDataUi<DocPasswordRow>> GetPasswords(DocPasswordTablePagedFilter filter)
    {
        // OrderBy falls back to "Description" when null, and StartRow derives the first row from
        // the filter's paging. A null Tags list passes null; otherwise each UI tag becomes a
        // TaggedItem with its type converted to the server tag type.
        var r = await Proxies.Passwords.GetPasswordsPagedAsync(
            filter.UserId,
            filter.FilterColumn,
            filter.FilterValue,
            filter.OrderBy ?? "Description",
            TablePagedFilterHelper.StartRow(filter),
            filter.PageSize,
            filter.Tags?
                .Select(tag => new TaggedItem { TagType = tag.Type.ToTagType(), TagTypeId = tag.Id })
                .ToArray(),
            filter.ShowDisabled,
            true);
        return new TablePagedDataUi<DocPasswordRow>
        {
            Data = r.Items.ToArray(WebMapper.ToDocPasswordRow),
            Total = r.Count
        };
    }
    
    [HttpPost]
    public async Task<string> GetValue(int id, PasswordRequestTypeUi passwordRequestType)
    {
        // The UI request type is converted to the server PasswordRequestType, and the plain
        // password string is returned unchanged.
        var result = await Proxies.Passwords.GetPasswordValueByIdAsync(id, WebMapper.MapEnum<EnterpriseServer.Base.Documentation.Passwords.PasswordRequestType>(passwordRequestType));
        return result;
    }
    
    [HttpPost]
    public async Task Update(DocPasswordEditionModel model)
    {
        // The caller is loaded once: UserId is sent as the updater of the password, while Id fills
        // UpdatedBy on the access items.
        var user = await AuthorizedUser.GetUser();

        var tags = DocumentationTagMapper.ToTagItemModels(model.Tags);

        await Proxies.Passwords.UpdatePasswordWithTagsAsync(
            model.Id,
            model.Description,
            model.IsAuthorizationRequired,
            tags,
            user.UserId,
            model.Password,
            model.NotifyOnAccess);

        // Get sends "********" in place of the real secret, so a form returned unchanged keeps the
        // stored secret. Any other value, including an empty one, is sent on as the new secret.
        if (model.MfaSecret != "********")
            await Proxies.Passwords.UpdateMfaSecretKeyAsync(model.Id, model.MfaSecret);

        // With authorization required, the submitted access items are sent as Accepted, with both
        // timestamps set to now and Period converted to viewing hours. Without it, every access
        // item linked to this password is deleted.
        if (model.IsAuthorizationRequired)
        {
            await Proxies.AccessItems.UpdateAccessItemsAsync(
                LinkedItemType.Password,
                model.Id,
                model.AccessItems.Select(item => new AccessItem
                {
                    AccessUserId = item.UserId,
                    SettedAccessAvailable = item.StartDate,
                    ViewAvaialbleHours = item.Period.Hours(),
                    CreatedDate = DateTime.UtcNow,
                    UpdatedDate = DateTime.UtcNow,
                    UpdatedBy = user.Id,
                    AccessStatus = AccessStatus.Accepted
                }).ToArray());
        }
        else
        {
            await Proxies.AccessItems.DeleteAccessItemsByLinkedItemIdAndLinkedItemTypeAsync(
                model.Id,
                LinkedItemType.Password);
        }
    }

    [HttpPost]
    public async Task Create(DocPasswordEditionModel model, string note)
    {
        var user = await AuthorizedUser.GetUser();
        // Defaults to an empty array so the Union below works when the client sent no tags.
        var tags = model.Tags ?? Array.Empty<DocTag>();

        // One timestamp is shared so the note's created and updated dates are equal.
        var nowUtc = DateTime.UtcNow;
        if (!string.IsNullOrEmpty(note))
        {
            // A note is created only for non-empty text. It is private exactly when the password
            // needs authorization, and it gets access items only when authorization is required
            // and at least one item was given; otherwise AccessItems is null.
            var noteId = await Proxies.Notes.AddNoteAsync(new AddNoteRequest
            {
                Note = note,
                IsPrivate = model.IsAuthorizationRequired,
                UserId = model.UserId,
                Tags = DocumentationTagMapper.ToTagItemModels(model.Tags),
                CreatedDate = nowUtc,
                UpdatedDate = nowUtc,
                CreatedBy = user.UserId,
                UpdatedBy = user.UserId,
                AccessItems = model.IsAuthorizationRequired && model.AccessItems.Length > 0 ? model.AccessItems.Select(item => new AccessItem
                {
                    AccessUserId = item.UserId,
                    SettedAccessAvailable = item.StartDate,
                    ViewAvaialbleHours = item.Period.Hours(),
                    CreatedDate = nowUtc,
                    UpdatedDate = nowUtc,
                    UpdatedBy = user.Id,
                    AccessStatus = AccessStatus.Accepted
                }).ToArray() : null
            });

            // The new note's id is added to the tag list as a Note-type tag, so the password is
            // created already tagged with that note.
            tags = tags.Union(new[]
            {
                new DocTag
                {
                    Id = noteId,
                    Name = note,
                    Type = DocTagType.Note
                }
            }).ToArray();
        }
        
        // The note has to exist before this call so its id can be in the tags. The access items
        // and the MFA secret come after it because they need the id returned here.
        var id = await Proxies.Passwords.AddPasswordAsync(
            model.Description,
            model.IsAuthorizationRequired,
            model.UserId,
            DocumentationTagMapper.ToTagItemModels(tags),
            LinkedItemType.Password,
            DateTime.UtcNow,
            DateTime.UtcNow,
            user.UserId,
            user.UserId,
            model.Password,
            model.NotifyOnAccess);

        // Unlike Update, nothing is deleted here; access items are sent only when authorization is
        // required and the list is non-empty.
        if (model.IsAuthorizationRequired && model.AccessItems.Length > 0)
            await Proxies.AccessItems.UpdateAccessItemsAsync(
                LinkedItemType.Password,
                id,
                model.AccessItems.Select(item => new AccessItem { AccessUserId = item.UserId,SettedAccessAvailable = item.StartDate, ViewAvaialbleHours = item.Period.Hours(), CreatedDate = DateTime.UtcNow, UpdatedDate = DateTime.UtcNow, UpdatedBy = user.Id, AccessStatus = AccessStatus.Accepted}).ToArray());

        // The secret is stored only when non-empty; the Update placeholder check is not applied on
        // create.
        if (!string.IsNullOrEmpty(model.MfaSecret))
            await Proxies.Passwords.UpdateMfaSecretKeyAsync(id, model.MfaSecret);
    }

    [HttpPost]
    public async Task<DocPasswordEditionModel> Get(int id)
    {
        var pwd = await Proxies.Passwords.GetPasswordByIdAsync(id);
        // Only Accepted access items are kept, so other statuses never reach the edit form.
        var accessItems = (await Proxies.AccessItems
                .GetAccessItemsByLinkedItemIdAndLinkedItemTypeAsync(id, (int)LinkedItemType.Password))
            .Where(o => o.AccessStatus == AccessStatus.Accepted)
            .ToArray();

        var result = WebMapper.ToDocPasswordEditionModel(pwd);

        result.AccessItems = accessItems.ToArray(WebMapper.ToDocAccessItem);
        // The real secret is never returned here; GetMfaSecret fetches it separately.
        result.MfaSecret = "********";

        var user = await AuthorizedUser.GetUser();

        // Peers count as admins when PeerRoleService reports an admin system role; for other users
        // IsAdmin decides.
        var isImpliedAmin = user.IsPeer ?
            await peerRoles.HasAdminSystemRole(user) :
            user.IsAdmin();

        // Editing is allowed for the password's creator or an implied admin.
        var editable = pwd.CreatedBy == user.UserId || isImpliedAmin;

        // Because of the short-circuit, the authorizer lookup for the password owner's UserId runs
        // only when the user cannot already edit. For example, a non-admin who did not create the
        // password but is in that list still gets true.
        result.AllowEditNotifyOnAccess =
            editable ||
            (await Proxies.AccessItems.GetAuthorizersAsync(pwd.UserId)).Contains(user.UserId);

        return result;
    }
    
    [HttpPost]
    public async Task<string> GetMfaSecret(int id, PasswordRequestTypeUi passwordRequestType)
    {
        try
        {
            return await Proxies.Passwords.GetMfaSecretKeyByPasswordIdAsync(id, WebMapper.MapEnum<EnterpriseServer.Base.Documentation.Passwords.PasswordRequestType>(passwordRequestType));
        }
        catch (Exception ex)
        {
            // A missing secret is detected by searching the whole exception text, inner exceptions
            // included, and is returned as an empty string. Any other failure is rethrown with its
            // stack intact.
            if (ex.ToString().Contains("SecretNotFound"))
                return string.Empty;
            throw;
        }
    }
    
    [HttpPost]
    public async Task<AuthOtpCodeUi> GetTotPassword(int id, PasswordRequestTypeUi passwordRequestType)
    {
        // The one-time code from the server is mapped to the UI model.
        var result = await Proxies.Passwords.GetTotPasswordAsync(id, WebMapper.MapEnum<EnterpriseServer.Base.Documentation.Passwords.PasswordRequestType>(passwordRequestType));
        return WebMapper.ToAuthOtpCodeUi(result);
    }
    
    [HttpPost]
    public async Task<TablePagedDataUi<PasswordShareHistoryUi>> GetPasswordShareHistory(int passwordId, DataQueryOptionsUi dataQueryOptionsUi)
    {

        // The UI query options are converted for the share-history call, and the paged result is
        // mapped row by row.
        var q = WebMapper.ToDataQueryOptions(dataQueryOptionsUi);

        var r = await Proxies.Passwords.GetPasswordShareHistoryAsync(passwordId, q);

        return r.ToTablePagedDataUi(WebMapper.ToPasswordShareHistoryUi);

    }
    
    [HttpPost]
    public async Task<DocPasswordHistory[]> GetHistory(int id)
    {
        // Returns one UI entry per stored history entry; GetValueByVersion then reads a single
        // version's value by its version string.
        var r = await Proxies.Passwords.GetPasswordsHistoryAsync(id);

        return r.ToArray(WebMapper.ToDocPasswordHistory);
    }
    
    [HttpPost]
    public async Task<string> GetValueByVersion(int id, string version)
    {
        var r = await Proxies.Passwords.GetPasswordValueByIdVersionAsync(id, version);

        return r;
    }
    
    [HttpPost]
    public async Task<TablePagedDataUi<DocLog>> GetLogs(int id, TableSearchPagedFilter filter)
    {
        // OrderBy is passed as given, with no default, unlike GetPasswords.
        var r = await Proxies.Passwords.GetPasswordsLogPagedAsync(
            id,
            filter.FilterColumn,
            filter.FilterValue,
            filter.OrderBy,
            TablePagedFilterHelper.StartRow(filter),
            filter.PageSize);
        return new TablePagedDataUi<DocLog>
        {
            Data = r.Items.ToArray(WebMapper.ToDocLog),
            Total = r.Count
        };
    }

    [HttpPost]
    public async Task<TablePagedDataUi<DocNoteRow>> GetNotes(int userId, int passwordId, TableSearchPagedFilter filter)
    {
        // Related notes are found through the password's tag type and its linked item type, with
        // passwordId given in two argument positions.
        var r = await Proxies.Notes.GetRelatedNotesByTagsPagedAsync(
            userId,
            filter.FilterColumn,
            filter.FilterValue,
            filter.OrderBy,
            TablePagedFilterHelper.StartRow(filter),
            filter.PageSize,
            (int)DocTagType.Password,
            passwordId,
            passwordId,
            (int)LinkedItemType.Password,
            true);
        return new TablePagedDataUi<DocNoteRow>
        {
            Data = r.Items.ToArray(WebMapper.ToDocNoteRow),
            Total = r.Count
        };
    }

    [HttpPost]
    public async Task LinkNotes(int userId, int passwordId, [FromQuery] DocTag[] notes)
    {

        // The notes are bound from the query string and linked one at a time; a note already
        // linked is not added again, and an empty array makes no calls.
        foreach (var note in notes)
        {
            await Proxies.TaggedItems.AddTaggedItemIfNotExistsAsync(
                userId,
                WebMapper.ToTagType(note.Type),
                note.Id,
                LinkedItemType.Password,
                passwordId,
                DateTime.UtcNow,
                note.Name);
        }
    }

    [HttpPost]
    public async Task UnlinkNote(int userId, int passwordId, int noteId)
    {

        // Removes the link between the note and the password, using the Note tag type and the
        // Password linked item type.
        await Proxies.Notes.UnlinkNoteFromItemAsync(noteId, passwordId, TagType.Note, LinkedItemType.Password);
    }

    [HttpPost]
    public async Task<AvailabilityStatus> GetAvailabilityStatus(int userId)
    {
        var status = await Proxies.Documents.DocumentationEnabledAsync(userId);
        // The localized message is filled only when passwords are disabled for the user; otherwise
        // it is empty.
        return new AvailabilityStatus
        {
            IsAvailable = status.Passwords,
            Message = status.Passwords ? "" : LocalizationHelper.Localize<DocPasswordsController>(this, "Message_Availability_PasswordsDisabled")
        };
    }

    [HttpPost]
    public async Task<PasswordManagerButtonUi> GetPasswordManagementButton()
    {
        // Without the pwCreate peer permission, a default button model is returned and the server
        // is not called.
        var hasPermission = await peerRoles.HasPerm(PeerPerm.pwCreate);
        if (!hasPermission)
        {
            return new PasswordManagerButtonUi();
        }
        
        var result = await Proxies.Passwords.GetPasswordManagementButtonAsync();
        var resultUi = result.ToPasswordManagerButtonUi();
        return resultUi;
    }
    
    [HttpPost]
    public async Task<bool> IsSendPasswordsRequiresAuthorizationEnforced(int userId)
    {
        // Returns the server's flag for this user without change.
        var hasPermission = await Proxies.Passwords.IsSendPasswordsRequiresAuthorizationEnforcedAsync(userId);
        return hasPermission;
    }
    
    [HttpPost]
    public async Task<bool> IsBitLockerKeySaved(Guid deviceGuid, string driveLetter)
    {
        // Reports whether a key is stored for this device and drive letter; the third argument is
        // always false here.
        var isSaved = await Proxies.Passwords.IsBitLockerKeySavedAsync(deviceGuid, driveLetter, false);
        return isSaved;
    }
}
