/*
 * Feed source status: Inactive (0) or Active (1).
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.ChocoFeeds;
public enum ChocoSourceStatusUi
{
    Inactive = 0,
    Active = 1
}
