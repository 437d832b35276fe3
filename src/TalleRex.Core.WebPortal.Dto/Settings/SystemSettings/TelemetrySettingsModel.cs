using System.ComponentModel.DataAnnotations;

namespace TalleRex.Core.WebPortal.Dto.Settings.SystemSettings
{
    /// <summary>
    /// Configuration for the App Insights &rarr; Azure Event Hub real-time telemetry pipeline.
    /// The LogstashThread background thread reads <see cref="ConsumerGroup"/> from this row.
    /// </summary>
    public class TelemetrySettingsModel
    {
        /// <summary>
        /// Display only sets the field's label; a new model starts with the preset consumer group
        /// name.
        /// </summary>
        [Display(Name = "Event Hub Consumer Group")]
        public string ConsumerGroup { get; set; } = "tallerex-realtime";

        /// <summary>
        /// Populated by the view, not bound from the form.
        /// </summary>
        public bool StatusOk { get; set; }

        public string StatusMessage { get; set; }
    }
}
