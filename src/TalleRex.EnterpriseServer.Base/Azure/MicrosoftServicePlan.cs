namespace TalleRex.EnterpriseServer.Base.Azure;

/// <summary>
/// A service plan of the Microsoft product catalogue.
/// </summary>
public class MicrosoftServicePlan
{
    public string Id { get; set; }
    public string Name { get; set; }
    public string StringId { get; set; }
    public string NameCapitalized { get; set; }
}
