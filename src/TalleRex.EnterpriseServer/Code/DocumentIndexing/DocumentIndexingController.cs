using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.DocumentIndexing.Interfaces;
using TalleRex.EnterpriseServer.Code.Users;

namespace TalleRex.EnterpriseServer.Code.DocumentIndexing;

/// <summary>
/// Whether the bot's document search can run: the documentation policy turns indexing on and names the search index,
/// and the bot policy names the search service (endpoint and key) that holds it. The policies are the signed-in
/// user's as inherited from its owners; the bot itself calls unsigned, and then reads the administrator's.
/// </summary>
public class DocumentIndexingController : IDocumentIndexingController
{
    /// <summary>The first user of a new database, the serveradmin whose policies the bot runs under.</summary>
    private const int ServerAdminUserId = 1;

    private readonly SecurityContext _security;
    private readonly IUserController _users;

    public DocumentIndexingController(SecurityContext security, IUserController users)
    {
        _security = security;
        _users = users;
    }

    public bool IsDocumentIndexingConfigured()
    {
        var userId = _security.IsAuthenticated ? _security.EffectiveUserId : ServerAdminUserId;
        var indexing = _users.GetUserSettings(userId, UserSettings.DOCUMENT_INDEXING_POLICY);
        if (indexing == null || !indexing.GetBool(UserSettings.DOCUMENT_INDEXING_ENABLED)
            || string.IsNullOrWhiteSpace(indexing[UserSettings.DOCUMENT_INDEXING_AZURE_SEARCH_DOCUMENT_INDEX_NAME]))
            return false;
        var bot = _users.GetUserSettings(userId, UserSettings.BOT_POLICY);
        return bot != null
            && !string.IsNullOrWhiteSpace(bot[UserSettings.BOT_POLICY_AZURE_SEARCH_ENDPOINT])
            && !string.IsNullOrWhiteSpace(bot[UserSettings.BOT_POLICY_AZURE_SEARCH_API_KEY]);
    }
}
