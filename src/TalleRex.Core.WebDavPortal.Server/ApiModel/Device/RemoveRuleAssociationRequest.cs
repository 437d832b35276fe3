/*
 * Holds an object id plus an association id and name, all strings.
 */
namespace TalleRex.Core.WebDavPortal.Server.ApiModel.Device;

public class RemoveRuleAssociationRequest
{
    public string ObjectId { get; set; }
    public string AssociationId { get; set; }
    public string AssociationName { get; set; }
}
