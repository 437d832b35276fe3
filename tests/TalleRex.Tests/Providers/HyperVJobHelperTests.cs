using TalleRex.Core.Providers.Virtualization.HyperV.Helpers;
using TalleRex.Providers.Base.Virtualization;

namespace TalleRex.Tests.Providers;

public class HyperVJobHelperTests
{
    [Fact]
    public void SuccessResult_IsACompletedJob_WithCompletedCodeByDefault()
    {
        var result = JobHelper.CreateSuccessResult();

        Assert.Equal(ConcreteJobState.Completed, result.Job.JobState);
        Assert.Equal(ReturnCode.Completed, result.ReturnValue);
    }

    [Fact]
    public void SuccessResult_KeepsTheGivenReturnCode_ButStaysCompleted()
    {
        var result = JobHelper.CreateSuccessResult(ReturnCode.OK);

        Assert.Equal(ConcreteJobState.Completed, result.Job.JobState);
        Assert.Equal(ReturnCode.OK, result.ReturnValue);
    }
}
