/*
 * Where work takes place: on site, remote or travel.
 */
namespace TalleRex.Core.WebPortal.Dto.CheckIn
{
    public enum SiteUi
    {
        OnSite,
        Remote,
        Travel
    }
}
