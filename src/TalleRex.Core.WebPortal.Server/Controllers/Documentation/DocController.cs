/*
 * Exposes authenticated POST endpoints for documentation items: tagging, deleting, setting the
 * requires-authorization flag, granting or revoking peer access, and emailing password lists. Most
 * actions map the web-layer DocItemType to LinkedItemType through WebMapper and pass the request
 * on to backend proxies, looping over the ids where a proxy call takes a single item. DocService
 * handles lookups for defaults, tag names and password generation options, and PeerRoleService
 * decides whether the caller may send list-view emails. When a nullable userId is left null,
 * AuthorizedUserProvider supplies the current user in its place.
 */
using TalleRex.Base;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Documentation;
using TalleRex.Core.WebPortal.Dto.Documentation.Passwords;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Documentation;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.EnterpriseServer.Base.Documentation.Access;
using TalleRex.EnterpriseServer.Base.Documentation.Tags;
using TalleRex.EnterpriseServer.Base.Documentation.TaggedItems;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.ClientBuiltin;

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace TalleRex.Core.WebPortal.Server.Controllers.Documentation
{
  /// <summary>
  /// Every action requires an authenticated caller, and routes resolve to
  /// api/Documentation/Doc/{action}.
  /// </summary>
  [Authorize]
  [ApiController]
  [Route("api/Documentation/[controller]/[action]")]
  public class DocController : ControllerBaseExt, IDocController
  {
    private PeerRoleService _peerRoleService;
    private DocService _docService;

    public DocController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser, PeerRoleService peerRoleService, DocService docService)
    : base(proxies, authorizedUser)
    {
      _peerRoleService = peerRoleService ;
      _docService = docService;
    }
    
    [HttpPost]
    public async Task<DocTag[]> GetTags(DocItemType type, int id)
    {
      TaggedItem[]? tags = await Proxies.TaggedItems.GetTaggedItemsByLinkedItemIdAndLinkedItemTypeAsync(id, WebMapper.MapEnum<LinkedItemType>(type));
      // A null proxy result becomes an empty array, so callers always get an array back and never
      // null.
      return (tags ?? Array.Empty<TaggedItem>()).ToArray(WebMapper.ToDocTag);
    }

    [HttpPost]
    public async Task<KeyValueGroup[]> GetGroupedAncestorsPeersTags(int userId, bool addGlobalAdminIfAllowed)
    {
      TagItemModel[] tags = await Proxies.TaggedItems.GetAncestorsPeersTagsAsync(userId);
      var tl = tags.ToList();

      // The extra entry is added only when the caller asks for it and is an administrator;
      // otherwise the result holds just the ancestors' and peers' tags.
      if (addGlobalAdminIfAllowed)
      {
        var user = await AuthorizedUser.GetUser();
        if (user.Role is UserRole.Administrator)
        {
          // The user with id 1 is fetched and appended as a GlobalAdmin tag under the
          // "Administrator" group.
          var globAdmin = await Proxies.Users.GetUserByIdAsync(1);
          
          tl.Add(new TagItemModel()
          {
            Id = globAdmin.Id,
            Text = $"{globAdmin.FirstName} {globAdmin.LastName} ({globAdmin.Email})",
            TagType = TagType.GlobalAdmin,
            GroupValue = "Administrator",
            OwnerName = "Administrator",
          });
        }
      }

      // Groups by GroupValue; for example, items with values "A", "A", "B" give two groups, "A"
      // with two entries and "B" with one, each keyed by the item Id as a string and showing its
      // Text.
      return tl.GroupBy(x => x.GroupValue)
            .Select(group => new KeyValueGroup
            {
              GroupName = group.Key,
              Items = group.Select(item => new KeyValueUi { Value = item.Text, Key = item.Id.ToString() }).ToArray()
            })
            .ToArray();
    }

    [HttpPost]
    public async Task AddTags(int userId, DocItemType type, [FromQuery] int[] ids, [FromQuery] DocTag[] tags)
    {
      // Makes one proxy call per id and tag pair, so 3 ids and 2 tags give 6 sequential calls,
      // each stamped with its own UtcNow.
      foreach (int id in ids)
      {
        foreach (DocTag tag in tags)
        {
          await Proxies.TaggedItems.AddTaggedItemIfNotExistsAsync(userId, tag.Type.ToTagType(), tag.Id, WebMapper.MapEnum<LinkedItemType>(type), id, DateTime.UtcNow, tag.Name);
        }
      }
    }

    [HttpPost]
    public async Task DeleteTags(DocItemType type, [FromQuery] int[] ids, [FromQuery] DocTag[] tags)
    {
      foreach (int id in ids)
      {
        foreach (var tag in tags)
        {
          // The delete is keyed by tag type, tag id, item type and item id; no user is passed, so
          // it does not depend on who added the tag.
          await Proxies.TaggedItems.DeleteTaggedItemsAsync(tag.Type.ToTagType(), tag.Id, WebMapper.MapEnum<LinkedItemType>(type), id);
        }
      }
    }
    
    [HttpPost]
    public async Task DeleteMultiple(DocItemType type, int? userId, int[] ids)
    {
      // A null userId falls back to the current user; only the gallery branch uses the value.
      int userIdInt = userId ?? (await AuthorizedUser.GetUser()).UserId;
      userId = userIdInt;

      if (type == DocItemType.Gallery)
      {
        // Gallery ids are widened to long and deleted in a single batch call, and the return skips
        // the per-item loop below.
        await Proxies.Gallery.DeleteImagesAsync(ids.Select(o => (long)o).ToArray(), userId.Value);
        return;
      }

      //For Delete or MoveToArchive, i disabled any batch here
      //For access purpose. Because this the file user have not required authorization, that mean
      //that there is no need to know if the user have access to this file
      //But if we move this to a batch delete, we have to know which of all file the user have access to.
      foreach (int id in ids)
      {
        // Types without a case do nothing here, and assets are moved to the archive rather than
        // deleted.
        switch (type)
        {
          case DocItemType.Password: await Proxies.Passwords.DeletePasswordAsync(id); break;
          case DocItemType.Certificate: await Proxies.Certificates.DeleteCertificateAsync(id); break;
          case DocItemType.Note: await Proxies.Notes.DeleteNoteAsync(id); break;
          case DocItemType.Asset: await Proxies.ArchivedAssets.MoveAssetToArchiveAsync(id); break;
        }
      }
    }
    
    [HttpPost]
    public async Task SetRequiresAuthorizationMultiple(DocItemType type, int[] ids, bool required)
    {
      // Each type gets one batch call covering all ids; Gallery and Asset match no case and are
      // left unchanged.
      switch (type)
      {
        case DocItemType.Password: await Proxies.Passwords.SetRequiresAuthorizationAsync(ids, required); break;
        case DocItemType.Certificate: await Proxies.Certificates.SetRequiresAuthorizationAsync(ids, required); break;
        case DocItemType.Note: await Proxies.Notes.SetRequiresAuthorizationAsync(ids, required); break;
      }
    }
    
    [HttpPost]
    public async Task AddPeersWidthAccess(DocItemType type, [FromQuery] int[] ids, [FromQuery] IntKeyValueUi[] users, DocAccessPeriod period)
    {
      // The period is converted to hours once and reused for every item.
      int periodInt = DocumetationHelper.Hours(period);
      foreach (int id in ids)
      {
        // Grants access to every listed user on each item, passing the same kind of UtcNow value
        // to three date arguments and null to one.
        await Proxies.AccessItems.AddOrUpdateAccessItemAsync(AccessStatus.Granted,
          users.Select(user => new AccessItemModel() { AccessUserId = user.Key, AccessUserName = user.Value }).ToArray(),
          WebMapper.MapEnum<LinkedItemType>(type), id, DateTime.UtcNow, null, DateTime.UtcNow, DateTime.UtcNow, periodInt);
      }
    }

    [HttpPost]
    public async Task DeletePeersWidthAccess(DocItemType type, [FromQuery] int[] ids, [FromQuery] IntKeyValueUi[] users)
    {
      foreach (int id in ids)
      {
        // Only the Key (user id) and Value (name) of each entry are copied into the models sent
        // for removal.
        await Proxies.AccessItems.DeleteAccessItemByUserIdAsync(users.Select(user => new AccessItemModel() { AccessUserId = user.Key, AccessUserName = user.Value }).ToArray(), WebMapper.MapEnum<LinkedItemType>(type), id);
      }
    }

    [HttpPost]
    public async Task<DocAccessPeriod> GetDefaultPeerAccessHours(int? userId)
    {
      DocAccessPeriod accessPeriod = await _docService.GetDefaultPeerAccessHours(userId);
      return accessPeriod;
    }

    [HttpPost]
    public async Task<bool> AllowSendPasswordsListViewEmail()
    {
      UserInfo user = await AuthorizedUser.GetUser();
      RoleAccessTypeUi accesDegree = await _peerRoleService.GetPermAccess(user, PeerPerm.ListViewEmailSend);
      // Only the Allow flag counts; any other flags in the value are ignored.
      return accesDegree.HasFlag(RoleAccessTypeUi.Allow);
    }

    [HttpPost]
    public async Task SendPasswordsListViewEmail(int? userId, string email, int[] ids, bool requiresAuthorization, int? expirationHours = null)
    {
      // A missing user throws UnauthorizedAccessException, and the permission check that follows
      // throws ForbiddenAccessException when sending is not allowed.
      UserInfo user = await AuthorizedUser.GetUser() ?? throw new UnauthorizedAccessException();
      bool allow = await AllowSendPasswordsListViewEmail();
      if (!allow) throw new ForbiddenAccessException(PeerPerm.ListViewEmailSend);


      // The recipient list owner defaults to the caller, while the sender is always the caller;
      // the request's public base URL with "/x" appended is passed to the backend.
      int retInt = await Proxies.System.SendPasswordsListViewEmailAsync(userId ?? user.UserId, ids, email, user.UserId, $"{await TalleRex.Core.WebPortal.Server.Helpers.PortalAddress.PublicBaseUrlAsync(Request)}/x", requiresAuthorization, expirationHours);
      // A return code that ApiExceptionHelper judges an error is rethrown as an API exception;
      // otherwise the method finishes with no result.
      if (ApiExceptionHelper.IsError(retInt)) throw ApiExceptionHelper.CreateApiException(retInt);
    }

    [HttpPost]
    public async Task<string> GetPasswordMask()
    {
      // Returns a fixed mask string that is not derived from any stored password.
      return await Task.FromResult("********");
    }

    [HttpPost]
    public async Task<string> GetTagName(int userId, DocTagType tagType, int id)
    {
      // The userId parameter is not used; the name is resolved from the tag type and id alone.
      string tagName = await _docService.GetTagName(tagType, id);
      return tagName;
    }

    [HttpPost]
    public async Task<PasswordGenerationOptionsUi> GetPasswordGenerationOptions(int? userId)
    {
      // A null userId is passed to DocService unchanged.
      PasswordGenerationOptionsUi opts = await _docService.GetPasswordGenerationOptions(userId);
      return opts;
    }
    
  }
}
