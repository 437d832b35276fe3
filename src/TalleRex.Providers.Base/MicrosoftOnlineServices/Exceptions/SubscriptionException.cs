namespace TalleRex.Providers.Base.MicrosoftOnlineServices.Exceptions
{
    /// <summary>
    /// A subscription order or change that cannot be made, e.g. an offer with no catalogue item.
    /// </summary>
    public class SubscriptionException : Exception
    {
        public SubscriptionException(string message) : base(message)
        {
        }
    }
}
