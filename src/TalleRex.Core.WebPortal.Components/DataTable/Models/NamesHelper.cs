using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using System.Text.Json;

namespace TalleRex.Core.WebPortal.Components.DataTable.Models
{
    /// <summary>
    /// Identifies the cell an async content request belongs to; it is sent to .NET and returned
    /// unchanged with the result.
    /// </summary>
    public class AsyncContentElementReference
    {
        /// <summary>
        /// Unique id of the current async component instance.
        /// </summary>
        public string? UniqueId { get; set; }

        /// <summary>
        /// Index number of the current async component instance.
        /// </summary>
        public string? ContentId { get; set; }

        /// <summary>
        /// Id of the row model
        /// </summary>
        public string? ModelId { get; set; }

        /// <summary>
        /// Column number of the current async component instance.
        /// </summary>
        public string? ColumnNo { get; set; }

        /// <summary>
        /// Control number of the current async component instance.
        /// </summary>
        public string? ControlNo { get; set; }

        /// <summary>
        /// Remove empty content from the column 
        /// </summary>
        public bool RemoveEmptyContent { get; set; }

        /// <summary>
        /// Defines if Async Content Rendering is cancelled. If true, then main division is removed. 
        /// </summary>
        public bool IsCanceled { get; set; }
    }

    /// <summary>
    /// Loading options for async column content; a smaller LoadSequence loads earlier.
    /// </summary>
    public class AsyncContentParameters
    {
        /// <summary>
        /// Template for spinning element, that should be shown during content loading.
        /// </summary>
        public string? SpinTemplate { get; set; }

        /// <summary>
        /// Sequence in which async content will be loaded.
        /// </summary>
        public int LoadSequence { get; set; }

        /// <summary>
        /// Remove empty content from the column, if content is empty after rendering.
        /// </summary>
        public bool RemoveEmptyContent { get; set; }
    }
}
