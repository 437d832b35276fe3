namespace TalleRex.EnterpriseServer.Base.Ecommerce;

/// <summary>
/// A Microsoft Online Services add-on as reconciled with its product. No caller reads a member of it yet.
/// </summary>
public class EcMosAddonReconciliation
{
}
