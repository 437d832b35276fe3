namespace TalleRex.EnterpriseServer.Base.RegionalData;

/// <summary>
/// A country and the address rules that go with it.
/// </summary>
public class Country
{
    public string Code { get; set; }
    public string Name { get; set; }
    public bool IsStateRequired { get; set; }
    public bool IsPostalCodeRequired { get; set; }
    public string PostalCodePattern { get; set; }
}
