namespace TalleRex.Core.WebDavPortal.Client.Pages.Appointments;

/// <summary>
/// Reads an appointment link: /appointments/{token} books or reschedules, /appointments/{token}/join
/// is the view that joins the booked meeting.
/// </summary>
public static class AppointmentLinkView
{
    private const string JoinSegment = "/join";

    /// <summary>True when the link's path (query and fragment aside) ends with /join.</summary>
    public static bool IsJoin(string uri) => PathOf(uri).TrimEnd('/').EndsWith(JoinSegment, StringComparison.OrdinalIgnoreCase);

    /// <summary>The booking link of the same token (the link without its /join segment), where the time can be changed.</summary>
    public static string RescheduleLink(string uri)
    {
        string path = PathOf(uri);
        string rest = uri.Substring(path.Length);
        string trimmed = path.TrimEnd('/');
        if (trimmed.EndsWith(JoinSegment, StringComparison.OrdinalIgnoreCase))
        {
            trimmed = trimmed.Substring(0, trimmed.Length - JoinSegment.Length);
        }
        return trimmed + rest;
    }

    private static string PathOf(string uri)
    {
        int end = uri.IndexOfAny(['?', '#']);
        return end < 0 ? uri : uri.Substring(0, end);
    }
}
