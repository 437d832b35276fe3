/*
 * The result of a bulk decision: the ids that were decided and the per-id failures with error
 * text. Both start as empty arrays.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings;

public class SocBulkDecisionUi
{
    public int[] Decided { get; set; } = Array.Empty<int>();
    public SocBulkDecisionFailureUi[] Failed { get; set; } = Array.Empty<SocBulkDecisionFailureUi>();
}

public class SocBulkDecisionFailureUi
{
    public int Id { get; set; }
    public string Error { get; set; }
}
