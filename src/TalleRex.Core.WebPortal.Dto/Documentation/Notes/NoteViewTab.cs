/*
 * Lists three view tabs; Main and Details are aliases that share General's value 0, which is also
 * the default.
 */
namespace TalleRex.Core.WebPortal.Dto.Documentation.Notes;

public enum NoteViewTab
{
    General = 0,
    Logs = 1,
    Passwords = 2,
    Main = General,
    Details = General,
}
