using TalleRex.EnterpriseServer.Base.Documentation.TaggedItems;
using TalleRex.Providers.Base.MicrosoftOnlineServices.TeamsChannelsDocuments;

namespace TalleRex.EnterpriseServer.Base.Documentation.Documents;

/// <summary>
/// A channel document as the panel keeps it: its own id and the tags attached to it.
/// </summary>
public class TeamChannelDocumentExt : TeamChannelDocument
{
    public int Id { get; set; }
    public List<TaggedItem> Tags { get; set; } = new List<TaggedItem>();
}
