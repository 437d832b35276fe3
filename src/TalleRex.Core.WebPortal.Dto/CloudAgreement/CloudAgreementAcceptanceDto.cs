namespace TalleRex.Core.WebPortal.Dto.CloudAgreement;

/// <summary>
/// A customer's acceptance of the Microsoft Customer Agreement: who accepted it, from which address and
/// when (DateAgreedUtc stays null until it is accepted).
/// </summary>
public class CloudAgreementAcceptanceDto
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
