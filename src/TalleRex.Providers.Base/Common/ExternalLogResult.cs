namespace TalleRex.Providers.Base.Common
{
    /// <summary>
    /// A result together with the log written while producing it.
    /// </summary>
    public class ExternalLogResult<T>
    {
        public ExternalLog Log { get; set; } = new ExternalLog();
        public T Result { get; set; }
    }
}
