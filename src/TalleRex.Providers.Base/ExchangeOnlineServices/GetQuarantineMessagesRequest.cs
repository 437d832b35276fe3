namespace TalleRex.Providers.Base.ExchangeOnlineServices;

/// <summary>
/// The query of GetQuarantineMessages; a PageSize of 0 or less takes the default, above 1000 is cut to 1000.
/// </summary>
public class GetQuarantineMessagesRequest
{
    public int PageSize { get; set; }
}
