/*
 * Links a signature id to account ids within one org item. The list starts empty.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization;

public class EmailSignatureUsersUi
{
    public int SignatureId { get; set; }
    public int OrgItemId { get; set; }
    public List<int> AccountIds { get; set; } = [];
}
