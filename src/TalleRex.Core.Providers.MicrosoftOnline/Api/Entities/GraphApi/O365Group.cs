using System;
using System.Linq;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphApi
{
    /// <summary>
    /// A Microsoft 365 / Entra ID group; Owners holds the user principal names of its user owners.
    /// </summary>
    public class O365Group
    {
        public string Description { get; set; }
        public string Mail { get; set; }
        public string DisplayName { get; set; }
        public string MailNickname { get; set; }
        public string ObjectId { get; set; }
        public bool? SecurityEnabled { get; set; }
        public bool? MailEnabled { get; set; }
        public string[] GroupTypes { get; set; }
        public string[] Owners { get; set; }

        /// <summary>
        /// Members come from a rule: Graph lists "DynamicMembership" among the group types.
        /// </summary>
        public bool IsDynamicMembership => GroupTypes?.Contains("DynamicMembership", StringComparer.OrdinalIgnoreCase) == true;
    }
}
