// GraphRestApiClientUsers imports this namespace but uses no type of it; declaring it lets
// that using resolve. It holds no type yet.
namespace TalleRex.Core.Providers.Helpers
{
}
