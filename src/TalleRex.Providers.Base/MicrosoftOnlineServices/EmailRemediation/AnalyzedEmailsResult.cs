using System.Collections.Generic;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.EmailRemediation;

/// <summary>
/// Analyzed emails (Defender for Office 365) that carry one NetworkMessageId; Available is false and Error set when they could not be read.
/// </summary>
public class AnalyzedEmailsResult
{
    public List<AnalyzedEmailRecord> Emails { get; set; } = new List<AnalyzedEmailRecord>();
    public bool Available { get; set; }
    public bool PermissionMissing { get; set; }
    public string Error { get; set; }
}
