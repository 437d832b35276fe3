/*
 * An icon type with optional tooltip titles, which may be null.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization;

public class OrganisationIconInfoUi
{
    public OrganisationIconType Type { get; set; }
    public string[]? TooltipTitles { get; set; }
}
