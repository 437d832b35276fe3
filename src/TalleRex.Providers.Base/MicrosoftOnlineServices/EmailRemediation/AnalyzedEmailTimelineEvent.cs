using System;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.EmailRemediation;

/// <summary>
/// One event of an analyzed email's timeline.
/// </summary>
public class AnalyzedEmailTimelineEvent
{
    public DateTime? EventDateTimeUtc { get; set; }
    public string EventType { get; set; }
    public string EventSource { get; set; }
    public string EventResult { get; set; }
    public string EventDetails { get; set; }
}
