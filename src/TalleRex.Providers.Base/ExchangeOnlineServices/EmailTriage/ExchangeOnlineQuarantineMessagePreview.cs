using System.Collections.Generic;

namespace TalleRex.Providers.Base.ExchangeOnlineServices.EmailTriage;

/// <summary>
/// The preview of a quarantined message (Preview-QuarantineMessage): its properties as text, each cut to a maximum length.
/// </summary>
public class ExchangeOnlineQuarantineMessagePreview
{
    public string Identity { get; set; }
    public Dictionary<string, string> Properties { get; set; } = new Dictionary<string, string>();
}
