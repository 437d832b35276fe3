/*
 * Carries one history row: an action's kind and time, with the shadow group, user, email and
 * identity it concerns.
 */
namespace TalleRex.Core.WebPortal.Dto.Documentation.PamHistory;

public class PamUserActionsHistoryRow
{
    public int Id { get; set; }
    /// <summary>
    /// ActionId holds a typed enum despite its name.
    /// </summary>
    public PamRequestHistoryAction ActionId { get; set; }
    public DateTime CreatedDate { get; set; }
    public string? ShadowGroupDisplayName { get; set; }
    public string? UserName { get; set; }
    public string? Email { get; set; }
    public string? PAMIdentity { get; set; }  
    /// <summary>
    /// A non-nullable int, so it reads zero when unset.
    /// </summary>
    public int AccessUserId { get; set; }
}
