namespace TalleRex.Core.WebDavPortal.Dto.ConnectWise
{
    /// <summary>
    /// Value lists offered for boards, priorities and types, each empty rather than null by
    /// default.
    /// </summary>
    public class TicketMetadataUi
	{
		public string[] Boards { get; set; } = [];
		public string[] Priorities { get; set; } = [];
		public string[] Types { get; set; } = [];
	}
}
