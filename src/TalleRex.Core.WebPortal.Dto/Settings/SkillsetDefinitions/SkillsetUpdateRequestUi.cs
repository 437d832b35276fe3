/*
 * Models peer skillset update requests: the stored request with its status and decision data, each
 * requested skill with its level, and a submission that carries skills, certification ids and
 * proof upload details.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.SkillsetDefinitions;

public class SkillsetUpdateRequestUi
{
    public int Id { get; set; }
    public int PeerId { get; set; }
    public string PeerName { get; set; } = string.Empty;
    public string PeerEmail { get; set; } = string.Empty;
    /// <summary>
    /// Status is free text that starts as "Pending"; the decision fields are nullable and start
    /// null.
    /// </summary>
    public string Status { get; set; } = "Pending";
    public string? DecisionComment { get; set; }
    public int? DecidedByPeerId { get; set; }
    public string? DecidedByName { get; set; }
    public DateTime? DecisionDateUtc { get; set; }
    public DateTime CreatedDateUtc { get; set; }
    public List<SkillsetUpdateRequestSkillUi> Skills { get; set; } = new();
    public List<int> CertificationIds { get; set; } = new();
}

public class SkillsetUpdateRequestSkillUi
{
    public int SkillsetDefinitionId { get; set; }
    public string SkillsetName { get; set; } = string.Empty;
    /// <summary>
    /// SkillLevel is a string that defaults to "NoKnowledge", not the SkillLevelUi enum used by the
    /// assignment types.
    /// </summary>
    public string SkillLevel { get; set; } = "NoKnowledge";
}

public class SkillsetUpdateRequestSubmitUi
{
    public int PeerId { get; set; }
    public List<SkillsetUpdateRequestSkillUi> Skills { get; set; } = new();
    public List<int> CertificationIds { get; set; } = new();
    /// <summary>
    /// Every proof field is a string, including the byte size and the SHA-256 hash, and each one
    /// starts null.
    /// </summary>
    public string ProofUploadToken { get; set; }
    public string ProofUploadOriginalFileName { get; set; }
    public string ProofUploadContentType { get; set; }
    public string ProofUploadSizeBytes { get; set; }
    public string ProofUploadSha256Hash { get; set; }
    public string ProofValidityAttestation { get; set; }
    public DateTime? RequestedExpirationDateUtc { get; set; }
    public string ProofAttestation { get; set; }
}
