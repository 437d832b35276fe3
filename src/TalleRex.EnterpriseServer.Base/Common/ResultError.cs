namespace TalleRex.EnterpriseServer.Base.Common;

/// <summary>
/// One error of a failed <see cref="Result{T}"/>: a short name (e.g. an OAuth error code), a
/// description for people, and its kind.
/// </summary>
public class ResultError
{
    public string Name { get; set; }
    public string Description { get; set; }
    public ResultErrorType Type { get; set; }
}
