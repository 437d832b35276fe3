/*
 * One asset log entry: who made the change, when, and an optional comment.
 */
namespace TalleRex.Core.WebPortal.Dto.AssetManager
{
    public class AssetsLogRow
    {
        public int Id { get; set; }

        public int AssetId { get; set; }

        /// <summary>
        /// Tagged with the column path User.Username for filtering.
        /// </summary>
        [FilterColumnName("User.Username")]
        public string UserName { get; set; }

        public DateTime ModifiedDate { get; set; }

        public string? Comment { get; set; }
    }
}
