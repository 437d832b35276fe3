/*
 * A country code plus an Action callback for value changes; the callback has no default, so it may
 * be null.
 */
namespace TalleRex.Core.WebPortal.Dto.Shared.Address;

public class CountryParameter
{
    public string CountryCode { get; set; }

    public Action ValuesChanged { get; set; }
}
