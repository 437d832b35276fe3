using System.Runtime.CompilerServices;

namespace TalleRex.Tests.Programs;

/// <summary>
/// The portal servers that tests start read the Enterprise Server's database from a SQLite file of this test run, not
/// from the one that their appsettings.json names beside the repository.
/// </summary>
internal static class TestDatabase
{
	[ModuleInitializer]
	internal static void Use() => Environment.SetEnvironmentVariable("ConnectionStrings__EnterpriseServer",
		$"Data Source={Path.Combine(Path.GetTempPath(), $"tallerex-tests-{Environment.ProcessId}.db")}");
}
