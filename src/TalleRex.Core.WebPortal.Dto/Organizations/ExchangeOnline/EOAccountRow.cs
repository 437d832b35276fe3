/*
 * Carries only an account's Id, display name and primary address, with Id defaulting to an empty
 * string and the others to null.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline;

public class EOAccountRow
{
    public string Id { get; set; } = string.Empty!;
    public string DisplayName { get; set; }
    public string PrimaryEmailAddress { get; set; }
}
