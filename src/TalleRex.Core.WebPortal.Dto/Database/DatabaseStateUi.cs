/*
 * Database state; Unknown is 0, so an unset value reads as Unknown.
 */
namespace TalleRex.Core.WebPortal.Dto.Database
{
    public enum DatabaseStateUi
    {
        Unknown,
        Online,
        Suspended
    }
}
