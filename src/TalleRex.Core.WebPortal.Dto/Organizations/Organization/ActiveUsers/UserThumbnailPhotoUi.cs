/*
 * Carries a user's thumbnail photo as a base64 string with its org item and account ids.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers
{
    public class UserThumbnailPhotoUi
    {
        public int OrgItemId { get; set; }
        public int AccountId { get; set; }
        public string Base64Image { get; set; }
    }
}
