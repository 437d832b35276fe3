namespace TalleRex.Providers.Base.Common;

public class ImportInfo
{
}
