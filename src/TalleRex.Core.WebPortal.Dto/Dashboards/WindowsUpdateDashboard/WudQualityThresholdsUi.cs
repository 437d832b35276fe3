namespace TalleRex.Core.WebPortal.Dto.Dashboards.WindowsUpdateDashboard
{
    /// <summary>
    /// Caller-controlled thresholds applied when counting / filtering devices by quality state.
    ///
    /// Defaults: Current if installed within 7 days, Exposed within 15 days.
    /// </summary>
    public sealed class WudQualityThresholdsUi
    {
        /// <summary>
        /// Device counts are 7 days or fewer since the last update for Current and 15 days or fewer
        /// for Exposed. Past that, a device is beyond both cut-offs.
        /// </summary>
        public const int CurrentMaxDaysDefault = 7;
        public const int ExposedMaxDaysDefault = 15;

        /// <summary>
        /// Keep CurrentMaxDays no greater than ExposedMaxDays so that the bands stay in order.
        /// </summary>
        public int CurrentMaxDays { get; set; } = CurrentMaxDaysDefault;
        public int ExposedMaxDays { get; set; } = ExposedMaxDaysDefault;
    }
}
