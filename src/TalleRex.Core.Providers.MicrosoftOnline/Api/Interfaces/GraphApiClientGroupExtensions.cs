using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphApi;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Interfaces
{
    /// <summary>
    /// Group calls by kind of group: a security group, or a Microsoft 365 group (public or private).
    /// </summary>
    public static class GraphApiClientGroupExtensions
    {
        /// <summary>
        /// Creates a security group (not mail-enabled), or else a Microsoft 365 group, public or private
        /// as asked; returns the new group's id (null when Graph returned none).
        /// </summary>
        public static string CreateGroup(this IGraphApiClient client, string groupName, string description, string mailNickname,
            bool isSecurityGroup, bool o365GroupIsPublic)
        {
            return isSecurityGroup
                ? client.CreateGroup(groupName, description, mailNickname, false, true)
                : client.CreateMicrosoft365Group(groupName, mailNickname, description, o365GroupIsPublic);
        }

        /// <summary>
        /// The group of this name or id that is a security group (not mail-enabled) or, else, a
        /// Microsoft 365 group (mail-enabled); null when there is none.
        /// </summary>
        public static O365Group GetGroup(this IGraphApiClient client, string groupNameOrId, bool isSecurityGroup)
        {
            return client.GetGroup(groupNameOrId, (bool?)!isSecurityGroup);
        }
    }
}
