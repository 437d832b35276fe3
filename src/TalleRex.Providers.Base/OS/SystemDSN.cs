using TalleRex.Providers.Base.Common;

namespace TalleRex.Providers.Base.OS;

/// <summary>
/// A system ODBC data source (DSN) kept as a hosting package item.
/// </summary>
public class SystemDSN : ServiceProviderItem
{
}
