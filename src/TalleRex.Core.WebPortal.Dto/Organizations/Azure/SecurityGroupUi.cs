/*
 * Names a security group and gives its Azure object id.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Azure
{
    public class SecurityGroupUi
    {
        public string DisplayName { get; set; }
        public string AzureObjectId { get; set; }
    }
}
