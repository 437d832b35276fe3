/*
 * Describes one access entry for a documentation item: the user by id and name, a start date and a
 * DocAccessPeriod value.
 */
namespace TalleRex.Core.WebPortal.Dto.Documentation;

public class DocAccessItem
{
    public DocAccessPeriod Period { get; set; }

    public DateTime StartDate { get; set; }

    public int UserId { get; set; }

    public string UserName { get; set; } = string.Empty;
}
