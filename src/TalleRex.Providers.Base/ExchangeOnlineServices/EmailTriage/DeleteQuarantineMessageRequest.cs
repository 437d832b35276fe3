namespace TalleRex.Providers.Base.ExchangeOnlineServices.EmailTriage;

public class DeleteQuarantineMessageRequest
{
    public string Identity { get; set; }
    public string[] RecipientAddresses { get; set; }
}
