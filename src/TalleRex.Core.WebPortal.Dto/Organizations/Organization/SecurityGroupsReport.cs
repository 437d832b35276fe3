/*
 * Holds a generated report file as a name plus raw bytes.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization
{
    public class SecurityGroupsReport
    {
        public string FileName { get; set; }
        public byte[] Content { get; set; }
    }
}
