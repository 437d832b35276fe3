/*
 * Describes a retention tag by name, type, age limit and action, alongside an Id and an ItemId.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;

using TalleRex.Core.WebPortal.Dto.Organizations.RetentionPolicy;

public class RetentionTagUi
{
    /// <summary>
    /// Id, TagType and RetentionAction are nullable, so each can be left unset, while ItemId and
    /// AgeLimitForRetention default to zero.
    /// </summary>
    public int? Id { get; set; }
    public int ItemId { get; set; }

    public string TagName { get; set; }
    public ExchangeRetentionPolicyTagType? TagType { get; set; }
    public int AgeLimitForRetention { get; set; }
    public ExchangeRetentionPolicyTagAction? RetentionAction { get; set; }
}
