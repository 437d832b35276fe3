/*
 * SLA score kinds, numbered 0 to 5 in declaration order.
 */
namespace TalleRex.Core.WebPortal.Dto.ConnectWise
{
    public enum SlaScoresUi
    {
        Lag,
        Compliance,
        Responded,
        RespPlan,
        Resolved,
        UtilizationRate,
    }
}
