namespace TalleRex.EnterpriseServer.Base.o365.MSCloudAgreement;

/// <summary>
/// A customer's acceptance of the Microsoft Cloud Agreement: who accepted, from where and when.
/// </summary>
public class CloudAgreementAcceptance
{
    public string Id { get; set; }
    public bool Accepted { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public string Email { get; set; }
    public string Phone { get; set; }
    public string Ip { get; set; }
    public DateTime? DateAgreedUtc { get; set; }
}
