/*
 * A name and a domain; NameWithDomain joins them as name@domain, and a null part turns into empty
 * text.
 */
namespace TalleRex.Core.WebPortal.Dto.Shared;

public class PrincipalName
{
    public string Name { get; set; }
    public string Domain { get; set; }
    public string NameWithDomain => Name + "@" + Domain;
}
