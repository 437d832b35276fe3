/*
 * Condition tests in pairs: each even value's negation is the next value.
 */
namespace TalleRex.Core.WebPortal.Dto.Web;

public enum UrlRewriteConditionMatchTypesUi
{
    IsFile = 0,
    IsNotFile = 1,
    IsDirectory = 2,
    IsNotDirectory = 3,
    IsPattern = 4,
    IsNotPattern = 5
}
