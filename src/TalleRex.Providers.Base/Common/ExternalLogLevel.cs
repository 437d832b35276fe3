namespace TalleRex.Providers.Base.Common
{
    /// <summary>None is zero, so a record built without a level reads as None.</summary>
    public enum ExternalLogLevel
    {
        None = 0,
        Info = 1,
        Warning = 2,
        Error = 3
    }
}
