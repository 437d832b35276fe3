namespace TalleRex.Providers.Base.Common
{
    // A file path sent as a request body of its own (the provider opens FileName on the server's disk).
    public class FileNameContainer
    {
        public string FileName { get; set; }
    }
}
