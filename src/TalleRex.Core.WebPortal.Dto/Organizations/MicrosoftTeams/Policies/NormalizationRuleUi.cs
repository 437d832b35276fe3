/*
 * One dial plan normalization rule. It carries rank, pattern and translation, plus optional
 * builder values, and refers back to its dial plan by id and by object.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies
{
    public sealed class NormalizationRuleUi
    {
        public int Id { get; set; }
        public int Rank { get; set; }
        public string Description { get; set; }
        public string Pattern { get; set; }
        public string Translation { get; set; }
        public bool IsInternalExtension { get; set; }
        /// <summary>
        /// Nullable, like Length and RemoveFromStart, so an unset value stays apart from zero.
        /// </summary>
        public int? BeginWith { get; set; }
        public int? Length { get; set; }
        public bool LengthExactly { get; set; }
        public int? RemoveFromStart { get; set; }
        public string AddToBegin { get; set; }
        public int Index { get; set; }
        public int DialPlanId { get; set; }
        public DialPlanUi DialPlan { get; set; }
    }
}
