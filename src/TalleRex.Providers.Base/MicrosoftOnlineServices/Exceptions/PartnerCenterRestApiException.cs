namespace TalleRex.Providers.Base.MicrosoftOnlineServices.Exceptions
{
    /// <summary>
    /// A failed Partner Center REST call: Code is the HTTP status, ErrorCode the code from the error
    /// body, or the status name when the body had none.
    /// </summary>
    public class PartnerCenterRestApiException : Exception
    {
        public int Code { get; }
        public string ErrorCode { get; }

        public PartnerCenterRestApiException(int code, string errorCode, string message) : base(message)
        {
            Code = code;
            ErrorCode = errorCode;
        }
    }
}
