namespace TalleRex.Core.WebDavPortal.Dto.ConnectWise
{
    public enum ActivityItemTypeUi
    {
        Create,
        Comment,
        Status,
        Schedule
    }
}
