// AzureBackupsPackageProvider imports this namespace but uses nothing from it; declaring it lets that
// using resolve. Add the provider's tools here when one is written.
namespace TalleRex.Core.Providers.MicrosoftOnline.Tools
{
}
