using Microsoft.Graph.Models;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Interfaces;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api
{
    public partial class MicrosoftGraphApiClient : IGraphApiClient
    {
        /// <summary>
        /// Creates a Microsoft 365 (unified, mail-enabled) group, public (anyone in the organization can
        /// join and read it) or private (owners admit members), and returns its id. The mail nickname is
        /// made one Graph accepts the way CreateGroup does it.
        /// </summary>
        public string CreateMicrosoft365Group(string displayName, string mailNickname, string description, bool isPublic)
        {
            var newGroup = new Group
            {
                DisplayName = displayName,
                MailNickname = SanitizeMailNickname(mailNickname),
                MailEnabled = true,
                SecurityEnabled = false,
                GroupTypes = new List<string> { Microsoft365GroupType },
                Visibility = isPublic ? "Public" : "Private",
            };
            if (!string.IsNullOrEmpty(description))
            {
                newGroup.Description = description;
            }

            var response = Task.Run(async () => await Client.Groups.PostAsync(newGroup)).Result;
            return response?.Id;
        }
    }
}
