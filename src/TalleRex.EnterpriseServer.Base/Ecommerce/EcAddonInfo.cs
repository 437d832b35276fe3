namespace TalleRex.EnterpriseServer.Base.Ecommerce;

/// <summary>
/// An add-on chosen with a new subscription. No caller reads a member of it yet.
/// </summary>
public class EcAddonInfo
{
}
