using System.Runtime.CompilerServices;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The page tests run beside builds on a loaded machine: bunit's waits get ten seconds instead of one.</summary>
internal static class BunitWaits
{
	[ModuleInitializer]
	internal static void Lengthen() => Bunit.BunitContext.DefaultWaitTimeout = TimeSpan.FromSeconds(10);
}
