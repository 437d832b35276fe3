namespace TalleRex.Core.WebPortal.Dto.Shared;

/// <summary>
/// Contact details and reason of a user request; Email or Mobile (with CountryCode) is used
/// according to RequestType.
/// </summary>
public class UserRequestModel
{
    public UserRequestType RequestType { get; set; }
    public string DisplayName { get; set; } = "";
    public string Email { get; set; } = "";
    public string Mobile { get; set; } = "";
    public string CountryCode { get; set; } = "";
    public bool SaveAsMobile { get; set; }
    public string? Reason { get; set; }
}
