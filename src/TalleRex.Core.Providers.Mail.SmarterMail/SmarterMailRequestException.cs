/*
 * Exception pairing its message with a JSON token, stored in the settable Result property for
 * inspection.
 */
using Newtonsoft.Json.Linq;

namespace TalleRex.Core.Providers.Mail.SmarterMail;

public class SmarterMailRequestException : System.Exception
{
    public SmarterMailRequestException(string message, JToken result) : base(message)
    {
        Result = result;
    }

    public JToken Result { get; set; }
}
