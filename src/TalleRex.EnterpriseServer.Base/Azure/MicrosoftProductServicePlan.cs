namespace TalleRex.EnterpriseServer.Base.Azure;

/// <summary>
/// The link of a Microsoft product to one of its service plans.
/// </summary>
public class MicrosoftProductServicePlan
{
    public MicrosoftServicePlan MicrosoftServicePlan { get; set; }
}
