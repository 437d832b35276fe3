namespace TalleRex.Core.WebPortal.Dto.Voice
{
	/// <summary>
	/// Pairs one RenvedorExtensionId with one AccountId to link.
	/// </summary>
	public class PbxExtensionLinkRequestUi
	{
		public int RenvedorExtensionId { get; set; }
		public int AccountId { get; set; }
	}
}
