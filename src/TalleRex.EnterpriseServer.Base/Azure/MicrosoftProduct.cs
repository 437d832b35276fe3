namespace TalleRex.EnterpriseServer.Base.Azure;

/// <summary>
/// A Microsoft licensing product (a row of MicrosoftProducts): its GUID, string id and names.
/// </summary>
public class MicrosoftProduct
{
    public string Id { get; set; }
    public string Name { get; set; }
    public string StringId { get; set; }
    public string NameCapitalized { get; set; }
}
