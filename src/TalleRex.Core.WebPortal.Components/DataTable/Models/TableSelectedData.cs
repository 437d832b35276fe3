using System.Text.Json.Nodes;

namespace TalleRex.Core.WebPortal.Components.DataTable.Models
{
    /// <summary>
    /// Represents accordant way to store selected items from the data table
    /// for backend requirements. SelectedAll indicates, what SelectedItem property or
    /// SelectedAllExceptItems should be checked
    /// </summary>
    public class TableSelectedData
    {
        /// <summary>
        /// Indicates if all items of the table was checked
        /// </summary>
        public bool SelectedAll { get; set; }

        /// <summary>
        /// Items, which was only selected
        /// </summary>
        public JsonObject[] SelectedItems { get; set; }

        /// <summary>
        /// Items, which exists in the table but was not checked if SelectedAll is true
        /// </summary>
        public JsonObject[] SelectedAllExceptItems { get; set; }
    }
}
