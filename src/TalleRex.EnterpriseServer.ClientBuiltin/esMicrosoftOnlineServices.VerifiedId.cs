/*
 * Adds the Verified ID operations to esMicrosoftOnlineServices as awaitable methods. Each method
 * hands its arguments unchanged to the matching synchronous method on _base and runs it on a
 * thread-pool thread through Task.Run, so the calling thread is not blocked while it waits.
 */
using TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices;
using TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices;
using TalleRex.EnterpriseServer.Controllers;
using System.Threading.Tasks;


namespace TalleRex.EnterpriseServer.ClientBuiltin
{
	public partial class esMicrosoftOnlineServices
	{
		public async Task<VerifiedIdCredentialInfo> GetVerifiedIdStatusAsync(int itemId, int accountId)
		{
			return await Task.Run(() =>
			{
				return _base.GetVerifiedIdStatus(itemId, accountId);
			});
		}


		public async Task ResetVerifiedIdAsync(int itemId, int accountId)
		{
			await Task.Run(() =>
			{
				_base.ResetVerifiedId(itemId, accountId);
			});
		}




		public async Task<bool> IsVerifiedIdConfiguredAsync(int itemId)
		{
			return await Task.Run(() =>
			{
				return _base.IsVerifiedIdConfigured(itemId);
			});
		}
	}
}
