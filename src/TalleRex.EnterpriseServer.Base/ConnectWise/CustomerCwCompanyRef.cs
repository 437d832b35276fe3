namespace TalleRex.EnterpriseServer.Base.ConnectWise;

/// <summary>
/// The ConnectWise company of a customer organization: its numeric id and its identifier (the company's short name in
/// ConnectWise, by which its contacts are looked up). The WebDAV portal puts both in the CwCompanyId and
/// CwCompanyIdentifier claims of a tenant user.
/// </summary>
public class CustomerCwCompanyRef
{
    public int CompanyId { get; set; }

    public string Identifier { get; set; }
}
