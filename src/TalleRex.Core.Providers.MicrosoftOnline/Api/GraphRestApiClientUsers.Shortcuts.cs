using TalleRex.Base.BaseProxy.Helpers;
using Newtonsoft.Json.Linq;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api;

/// <summary>
/// OneDrive shortcuts to a SharePoint library ("Add shortcut to My files"): a drive item in the root of
/// the user's OneDrive whose remoteItem points at the library by its SharePoint ids. Renaming is in
/// GraphRestApiClientUsers.cs.
/// </summary>
public partial class GraphRestApiClientUsers
{
    /// <summary>
    /// Creates the shortcut and returns the id of its drive item. A name that is taken gets renamed by
    /// OneDrive ("Docs 1") rather than failing.
    /// </summary>
    public string AddOneDriveSharepointShortcut(string userIdentifier, string shortcutName, string listId, string siteId, string siteUrl, string webId)
    {
        // https://learn.microsoft.com/en-us/graph/api/driveitem-post-children?view=graph-rest-1.0
        var url = $"{GraphUrl}/users/{userIdentifier}/drive/root/children";
        var body = new JObject
        {
            ["name"] = shortcutName,
            ["remoteItem"] = new JObject
            {
                ["sharepointIds"] = new JObject
                {
                    ["listId"] = listId,
                    ["listItemUniqueId"] = "root",
                    ["siteId"] = siteId,
                    ["siteUrl"] = siteUrl,
                    ["webId"] = webId
                }
            },
            ["@microsoft.graph.conflictBehavior"] = "rename"
        };

        var created = AsyncHelpers.RunSync(() => this.RestApiClient.PostAsync<JObject>(url, body));
        return created?["id"]?.ToString();
    }

    /// <summary>Removes the shortcut's drive item; the library it points at is untouched.</summary>
    public void DeleteOneDriveSharepointShortcut(string userIdentifier, string driveItemId)
    {
        var url = $"{GraphUrl}/users/{userIdentifier}/drive/items/{driveItemId}";
        AsyncHelpers.RunSync(() => this.RestApiClient.DeleteAsync(url));
    }
}
