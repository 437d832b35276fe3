namespace TalleRex.Core.WebDavPortal.Shared.Helpers;

/// <summary>
/// The WebDavPortal's name for the WebPortal's ErrorRefIdHelper: a nine-digit reference shown to
/// the user and written to the log with an error.
/// </summary>
public static class ErrorRefIdHelper
{
    public static string GetErrorRefId() => WebPortal.Shared.Helpers.ErrorRefIdHelper.GetErrorRefId();
}
