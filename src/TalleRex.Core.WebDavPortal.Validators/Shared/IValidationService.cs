namespace TalleRex.Core.WebDavPortal.Validators.Shared;

/// <summary>
/// Marks a helper service that validators take in their constructors; AddValidators registers
/// every concrete implementation as a scoped service.
/// </summary>
public interface IValidationService
{
}
