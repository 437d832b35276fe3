namespace TalleRex.Providers.Base.ResultObjects;

/// <summary>
/// Outcome of one Microsoft 365 license or service plan change of a bulk change request.
/// </summary>
public class ChangeO365LicenseResultObject : ResultObject
{
}
