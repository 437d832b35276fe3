namespace TalleRex.Providers.Base.MicrosoftOnlineServices.Exceptions
{
    /// <summary>
    /// A failed Azure Resource Manager call: Code is the HTTP status, ErrorCode the code that Azure
    /// put in the error body (e.g. "SubscriptionNotFound").
    /// </summary>
    public class AzureRestApiException : Exception
    {
        public int Code { get; }
        public string ErrorCode { get; }

        public AzureRestApiException(int code, string errorCode, string message) : base(message)
        {
            Code = code;
            ErrorCode = errorCode;
        }
    }
}
