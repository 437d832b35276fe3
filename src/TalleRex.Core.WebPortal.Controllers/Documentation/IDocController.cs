namespace TalleRex.Core.WebPortal.Controllers.Documentation
{

    using TalleRex.Core.WebPortal.Dto.Common;
    using TalleRex.Core.WebPortal.Dto.Documentation;
    using TalleRex.Core.WebPortal.Dto.Documentation.Passwords;

    /// <summary>
    /// Actions of the WebPortal server's DocController, called by the client through its proxy.
    /// </summary>
    public interface IDocController
    {
        Task<DocTag[]> GetTags(DocItemType type, int id);

        Task<KeyValueGroup[]> GetGroupedAncestorsPeersTags(int userId, bool addGlobalAdminIfAllowed = false);

        Task AddTags(int userId, DocItemType type, int[] ids, DocTag[] tags);

        Task DeleteTags(DocItemType type, int[] ids, DocTag[] tags);

        Task DeleteMultiple(DocItemType type, int? userId, int[] ids);

        Task SetRequiresAuthorizationMultiple(DocItemType type, int[] ids, bool required);

        Task DeletePeersWidthAccess(DocItemType type, int[] ids, IntKeyValueUi[] users);

        Task AddPeersWidthAccess(DocItemType type, int[] ids, IntKeyValueUi[] users, DocAccessPeriod period);

        Task<DocAccessPeriod> GetDefaultPeerAccessHours(int? userId);

        Task SendPasswordsListViewEmail(int? userId, string email, int[] ids, bool requiresAuthorization, int? expirationHours = default);

        Task<bool> AllowSendPasswordsListViewEmail();

        Task<string> GetPasswordMask();

        Task<string> GetTagName(int userId, DocTagType tagType, int id);

        Task<PasswordGenerationOptionsUi> GetPasswordGenerationOptions(int? userId);
    }
}
