using Newtonsoft.Json.Linq;
using TalleRex.Core.Providers.MicrosoftOnline.Api;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi.AzureMonitor;
using TalleRex.Providers.Base.MicrosoftOnlineServices.DataCollectionRules;

namespace TalleRex.Tests.MicrosoftOnline;

public class DataCollectionRuleConverterTests
{
    [Fact]
    public void ARuleWrittenFromThePortalFormReadsBackTheSame()
    {
        var model = new DataCollectionRuleModel
        {
            Name = "dcr1",
            PerformanceCounters = new PerformanceCountersModel { SamplingFrequencyInSeconds = 60, IncludeCpuData = true, IncludeDiskData = true, Custom = [] },
            EventLogs = new EventLogsModel
            {
                ApplicationEventsLogsLevels = [1, 2], SystemEventsLogsLevels = [], IncludeSecurityEvents = true,
                UseEventTableForSecurityEvents = true, Custom = ["Setup!*"]
            }
        };

        var properties = DataCollectionRuleConverter.ToProperties(model, "/subscriptions/s/resourceGroups/g/providers/Microsoft.OperationalInsights/workspaces/w");
        var back = DataCollectionRuleConverter.ToModel(new DataCollectionRule { Name = "dcr1", Properties = properties });

        Assert.Equal(60, back.PerformanceCounters.SamplingFrequencyInSeconds);
        Assert.True(back.PerformanceCounters.IncludeCpuData && back.PerformanceCounters.IncludeDiskData);
        Assert.False(back.PerformanceCounters.IncludeMemoryData);
        Assert.Empty(back.PerformanceCounters.Custom);
        Assert.Equal(new[] { 1, 2 }, back.EventLogs.ApplicationEventsLogsLevels);
        Assert.True(back.EventLogs.IncludeSecurityEvents && back.EventLogs.UseEventTableForSecurityEvents);
        Assert.Equal(new[] { "Setup!*" }, back.EventLogs.Custom);
        Assert.Equal("Microsoft-Event", (string)properties["dataFlows"]![0]!["streams"]![1]!);
    }

    [Fact]
    public void CountersOutsideAWholeStandardSetAreReadAsCustom()
    {
        var properties = JObject.Parse(@"{ ""dataSources"": { ""performanceCounters"": [ { ""samplingFrequencyInSeconds"": 30,
            ""counterSpecifiers"": [ ""\\Processor Information(_Total)\\% Processor Time"", ""\\Custom\\Counter"" ] } ] } }");

        var model = DataCollectionRuleConverter.ToModel(new DataCollectionRule { Properties = properties });

        Assert.False(model.PerformanceCounters.IncludeCpuData);
        Assert.Equal(2, model.PerformanceCounters.Custom.Length);
        Assert.Null(model.EventLogs);
    }
}
