/*
 * Documentation models share one member: a settable integer Id.
 */
namespace TalleRex.Core.WebPortal.Dto.Documentation;

public interface IDocumentation
{
    public int Id { get; set; }
}
