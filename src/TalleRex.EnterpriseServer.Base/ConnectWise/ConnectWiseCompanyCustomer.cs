namespace TalleRex.EnterpriseServer.Base.ConnectWise;

/// <summary>
/// ConnectWise: connect wise company customer (a result of esBotService; no caller reads its members yet).
/// </summary>
public class ConnectWiseCompanyCustomer
{
}
