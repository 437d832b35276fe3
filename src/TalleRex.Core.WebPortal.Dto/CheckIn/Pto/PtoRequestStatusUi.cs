/*
 * States of a PTO request; Pending is 0, the default value.
 */
namespace TalleRex.Core.WebPortal.Dto.CheckIn.Pto
{
    public enum PtoRequestStatusUi
    {
        Pending,
        Approved,
        Rejected
    }
}
