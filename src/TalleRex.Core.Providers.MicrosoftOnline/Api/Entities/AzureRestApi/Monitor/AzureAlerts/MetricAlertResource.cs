/*
 * Models a metric alert rule: the resource extends BaseProperties and adds properties carrying
 * actions, criteria, scopes, severity and timing strings. Members without JsonProperty use their
 * C# names unless serializer settings change the naming.
 */
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureMonitor;
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi.Monitor.AzureAlerts
{
    public class MetricAlertResource : BaseProperties
    {
        public MetricAlertProperties Properties { get; set; }
    }

    public class MetricAlertProperties
    {
        public MetricAlertAction[] Actions { get; set; }

        /// <summary>
        /// Bound to the JSON key autoMitigate by the attribute, whatever the C# name.
        /// </summary>
        [JsonProperty("autoMitigate")]
        public bool AutoMigrate { get; set; }

        public MetricAlertSingleResourceMultipleMetricCriteria Criteria { get; set; }

        public string Description { get; set; }

        public bool Enabled { get; set; }

        public string EvaluationFrequency { get; set; }

        public string LastUpdatedTime { get; set; }

        public string[] Scopes { get; set; }

        public int Severity { get; set; }


        public string WindowSize { get; set; }
    }



    public class MetricAlertSingleResourceMultipleMetricCriteria
    {
        [JsonProperty("allOf")]
        public MetricCriteria[] AllOff { get; set; }

        /// <summary>
        /// The getter always returns one fixed type name and the setter discards input.
        /// Serialization therefore always emits this value, and any incoming odata.type is ignored.
        /// </summary>
        [JsonProperty("odata.type")]
        public string OdataType
        {
            get { return "Microsoft.Azure.Monitor.SingleResourceMultipleMetricCriteria"; }
            set { }
        }
    }


    public class MetricAlertAction
    {
        public string ActionGroupId { get; set; }

        public object WebhookProperties { get; set; }
    }
}
