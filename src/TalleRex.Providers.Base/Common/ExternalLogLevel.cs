namespace TalleRex.Providers.Base.Common
{
    /// <summary>
    /// Level of an <see cref="ExternalLogRecord"/>; None marks a record written without a level.
    /// </summary>
    public enum ExternalLogLevel
    {
        None,
        Info,
        Warning,
        Error
    }
}
