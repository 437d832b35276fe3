/*
 * One log entry with an id, an optional creation time, a comment and a user name; every field
 * except Id may be null.
 */
namespace TalleRex.Core.WebPortal.Dto.Documentation;

public class DocLog
{
    public long Id { get; set; }

    public DateTime? CreatedDate { get; set; }

    public string? Comment { get; set; }

    public string? UserName { get; set; }
}
