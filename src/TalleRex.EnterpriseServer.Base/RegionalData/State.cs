namespace TalleRex.EnterpriseServer.Base.RegionalData;

/// <summary>
/// A state or province of a country.
/// </summary>
public class State
{
    public string Code { get; set; }
    public string Name { get; set; }
}
