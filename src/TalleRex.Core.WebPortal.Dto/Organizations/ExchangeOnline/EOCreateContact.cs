/*
 * Carries the name and email for a new contact, both null until set.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline;

public class EOCreateContact
{
    public string Name { get; set; }
    public string Email { get; set; }
}
