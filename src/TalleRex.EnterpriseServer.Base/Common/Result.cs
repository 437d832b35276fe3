namespace TalleRex.EnterpriseServer.Base.Common;

/// <summary>
/// Outcome of an operation: the value when it succeeded, else the errors in the order they were
/// found (a failure may carry none).
/// </summary>
public class Result<T>
{
    public bool IsSuccess { get; set; }
    public T Value { get; set; }
    public List<ResultError> Errors { get; set; } = new List<ResultError>();
}
