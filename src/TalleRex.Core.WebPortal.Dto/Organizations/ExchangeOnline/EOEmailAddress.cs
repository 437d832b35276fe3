/*
 * Pairs an Identity string with one email address and a flag for whether that address is primary.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline;

public class EOEmailAddress
{
    public string Identity { get; set; }
    public string EmailAddress { get; set; }
    public bool IsPrimary { get; set; }
}
