namespace TalleRex.EnterpriseServer.Base.Azure;

/// <summary>
/// A service plan included in Microsoft licensing products (a row of MicrosoftServicePlan).
/// </summary>
public class MicrosoftServicePlan
{
    public string Id { get; set; }
    public string Name { get; set; }
    public string StringId { get; set; }
    public string NameCapitalized { get; set; }
}
