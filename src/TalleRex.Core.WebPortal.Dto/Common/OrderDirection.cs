/*
 * Sort direction; Asc is 0, so an unset value means ascending.
 */
namespace TalleRex.Core.WebPortal.Dto.Common
{
    public enum OrderDirection
    {
        Asc,
        Desc
    }
}
