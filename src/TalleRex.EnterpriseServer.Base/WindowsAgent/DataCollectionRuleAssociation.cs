namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// The portal's answer to a Windows agent asking to be associated with a data collection rule: the portal makes no
/// association and answers with an empty one, so no member is read.
/// </summary>
public class DataCollectionRuleAssociation
{
}
