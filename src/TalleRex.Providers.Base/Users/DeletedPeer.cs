namespace TalleRex.Providers.Base.Users;

/// <summary>
/// A peer that was deleted, kept so that reports can still tie its past rows to it: by account id
/// when it had one, otherwise by its e-mail address.
/// </summary>
public class DeletedPeer
{
    public int AccountId { get; set; }
    public string Email { get; set; }
    public int? PeerId { get; set; }
    public string Identifier { get; set; }
}
