namespace TalleRex.EnterpriseServer.Base.Azure;

/// <summary>
/// A product of the Microsoft product catalogue.
/// </summary>
public class MicrosoftProduct
{
    public string Id { get; set; }
    public string Name { get; set; }
    public string StringId { get; set; }
    public string NameCapitalized { get; set; }
}
