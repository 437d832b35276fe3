using Microsoft.AspNetCore.Components;
using System;
using System.Collections.Generic;

namespace TalleRex.Core.WebPortal.Components.LocationViewer
{
    /// <summary>
    /// one point in map randerer
    /// </summary>
    public class LocationPoint
    {
        #region Fields

        #endregion


        #region Properties

        /// <summary>
        /// [123.1,12]
        /// </summary>
        public decimal[]? Location { get; set; }

        /// <summary>
        /// Never null by default; an empty list means a point with no items.
        /// </summary>
        public ICollection<LocationPointItem> Items { get; set; } = new List<LocationPointItem>();

        /// <summary>
        /// Health status of this branch.
        /// </summary>
        public string? Status { get; set; }

        /// <summary>
        /// Number of online agents on this branch.
        /// </summary>
        public int Online { get; set; }

        /// <summary>
        /// Number of offline agents on this branch.
        /// </summary>
        public int Offline { get; set; }

        /// <summary>
        /// Number of orphaned agents on this branch.
        /// </summary>
        public int Orphaned { get; set; }

        #endregion
    }

    /// <summary>
    /// one item in point
    /// </summary>
    public class LocationPointItem
    {
        public string? Title { get; set; }

        public string? Url { get; set; }

        /// <summary>
        /// Version of the agent installed on this device.
        /// </summary>
        public string? AgentVersion { get; set; }

        /// <summary>
        /// The Device Template type this agent is associated with.
        /// </summary>
        public string? TemplateType { get; set; }

        /// <summary>
        /// The agent's presence status.
        /// </summary>
        public string? Status { get; set; }

        /// <summary>
        /// When this agent last sent a heartbeat.
        /// </summary>
        public DateTime LastHeartbeat { get; set; }
    }
}
