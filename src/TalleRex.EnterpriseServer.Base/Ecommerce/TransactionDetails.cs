namespace TalleRex.EnterpriseServer.Base.Ecommerce;

/// <summary>
/// The details of a payment gateway transaction.
/// </summary>
public class TransactionDetails
{
    public string Id { get; set; }
    public string AuthCode { get; set; }
    public decimal AuthAmount { get; set; }
    public string ResponseReasonDescription { get; set; }
    public DateTime SubmitTime { get; set; }
    public string Status { get; set; }
}
