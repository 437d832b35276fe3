namespace TalleRex.Core.WebDavPortal.Dto.Storage
{
    /// <summary>
    /// One page of a table listing, answering a DataTableRequest (Draw is echoed back).
    /// </summary>
    public class DataTableResponse
    {
        public int Draw { get; set; }
        public int RecordsTotal { get; set; }
        public int RecordsFiltered { get; set; }
        public FileItemDto[] Data { get; set; } = [];
    }
}
