/*
 * Card fields for a payment profile: the year is a plain int, the month nullable.
 */
namespace TalleRex.Core.WebPortal.Dto.Ecommerce.ApiClients;

public class CustomerPaymentProfileCreditCardUi
{
    public string CardNumber { get; set; }
    public int ExpirationDateYear { get; set; }
    public MonthCodeUi? ExpirationDateMonth { get; set; }
    public string CardCode { get; set; }
}
