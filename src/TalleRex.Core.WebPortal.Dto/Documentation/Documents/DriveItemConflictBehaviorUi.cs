/*
 * Gives the three conflict choices the values 1 to 3; no member is 0, so a default value matches
 * none of them.
 */
namespace TalleRex.Core.WebPortal.Dto.Documentation.Documents;

public enum DriveItemConflictBehaviorUi
{
    Fail = 1,
    Rename = 2,
    Replace = 3,
}
