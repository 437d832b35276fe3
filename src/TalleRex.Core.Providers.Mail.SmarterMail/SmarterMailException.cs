/*
 * Exception type for this mail provider, with the usual empty, message-only and message-with-cause
 * constructors.
 */
namespace TalleRex.Core.Providers.Mail.SmarterMail;

[System.Serializable]
public class SmarterMailException : System.Exception
{
    public SmarterMailException()
    {
    }

    public SmarterMailException(string message) : base(message)
    {
    }

    /// <summary>
    /// Keeps the causing exception as InnerException for callers.
    /// </summary>
    public SmarterMailException(string message, System.Exception innerException) : base(message, innerException)
    {
    }
}
