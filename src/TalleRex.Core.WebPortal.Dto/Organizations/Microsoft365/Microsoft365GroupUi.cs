/*
 * Describes one Microsoft 365 group for display.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365
{
    public class Microsoft365GroupUi
    {
        public string DisplayName { get; set; }

        public string ObjectId { get; set; }

        public string Mail { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// Nullable so an unknown flag stays distinct from false.
        /// </summary>
        public bool? SecurityEnabled { get; set; }

        public bool? MailEnabled { get; set; }

        public string MailNickname { get; set; }

        /// <summary>
        /// Owners and Members start as empty arrays, so a fresh instance can be enumerated without
        /// a null check unless a caller assigns null.
        /// </summary>
        public string[] Owners { get; set; } = System.Array.Empty<string>();

        public string[] Members { get; set; } = System.Array.Empty<string>();
    }
}
