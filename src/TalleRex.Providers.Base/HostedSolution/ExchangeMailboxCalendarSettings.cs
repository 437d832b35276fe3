namespace TalleRex.Providers.Base.HostedSolution;

public class ExchangeMailboxCalendarSettings
{
    public string AdditionalResponse { get; set; }
    public ExchangeMailboxBookingRequestsType ExchangeMailboxBookingRequestsType { get; set; }
    public bool AllowRecurringMeetings { get; set; }
    public int BookingWindowInDays { get; set; }
    public bool EnforceSchedulingHorizon { get; set; }
    public int MaximumDurationInMinutes { get; set; }
    public List<string> ResourceDelegates { get; set; }
    public bool ScheduleOnlyDuringWorkHours { get; set; }
}
