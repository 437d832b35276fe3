/*
 * Carries a comment body, which starts as "" rather than null.
 */
namespace TalleRex.Core.WebDavPortal.Dto.ConnectWise
{
    public class AddCommentRequestUi
    {
        public string Body { get; set; } = "";
    }
}
