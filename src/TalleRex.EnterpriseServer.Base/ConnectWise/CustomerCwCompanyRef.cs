namespace TalleRex.EnterpriseServer.Base.ConnectWise;

/// <summary>The ConnectWise company of a customer organization. No caller reads a member of it yet.</summary>
public class CustomerCwCompanyRef
{
}
