/*
 * Approval outcome: a success flag, plus warning and error lists that start empty.
 */
namespace TalleRex.Core.WebPortal.Dto.CheckIn.Pto
{
    public class PtoApproveResultUi
    {
        public bool IsSuccess { get; set; }

        public List<string> Warnings { get; set; } = new List<string>();

        public List<string> Errors { get; set; } = new List<string>();
    }
}
