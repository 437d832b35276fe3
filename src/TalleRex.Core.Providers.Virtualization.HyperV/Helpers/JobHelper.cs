/*
 * Builds a JobResult for work that is already done, with its job marked Completed and a ReturnCode
 * that defaults to Completed.
 */
using TalleRex.Providers.Base.Virtualization;

namespace TalleRex.Core.Providers.Virtualization.HyperV.Helpers;

public static class JobHelper
{
    public static JobResult CreateSuccessResult()
    {
        return CreateSuccessResult(ReturnCode.Completed);
    }

    public static JobResult CreateSuccessResult(ReturnCode returnCode)
    {
        return new JobResult
        {
            Job = new ConcreteJob { JobState = ConcreteJobState.Completed },
            ReturnValue = returnCode
        };
    }
}
