namespace TalleRex.Core.WebPortal.Components.SimpleTable;

/// <summary>
/// Handles an error that a table met while loading.
/// </summary>
public interface IErrorHandler
{
    Task Handle(Exception exception);
}
