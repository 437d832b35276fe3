/*
 * Declares SlaFilterUi, which adds nothing to the members it inherits from TableSearchPagedFilter.
 */
using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Core.WebPortal.Dto.ConnectWise
{
    public class SlaFilterUi : TableSearchPagedFilter;
}
