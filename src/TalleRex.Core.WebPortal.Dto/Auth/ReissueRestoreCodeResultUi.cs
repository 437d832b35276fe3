/*
 * Reports whether a restore code reissue was valid and, if so, the new code.
 */
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Users;

namespace TalleRex.Core.WebPortal.Dto.Auth
{
    public class ReissueRestoreCodeResultUi
    {
        public bool IsValid { get; set; }
        public string? NewCode { get; set; }
    }
}
