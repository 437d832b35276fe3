/*
 * Presents password store operations to callers as tasks and hands every call to one
 * esPasswordsController built in the constructor from the passwords, passwords log and security
 * objects. Most methods wrap a synchronous controller call in Task.Run so that it runs on a thread
 * pool thread. GetActivePasswordsCountByUserIdAsync, IsOrganizationUserPasswordsExistsAsync and
 * GetPasswordShareHistoryAsync instead await a task that the controller already returns. Arguments
 * pass through unchanged, except that SetRequiresAuthorizationAsync turns its id array into a
 * list. No state is kept besides the controller reference, so the calls need no set order.
 */
using Microsoft.Extensions.Logging;
using TalleRex.EnterpriseServer.Base.Documentation.Passwords;
using TalleRex.EnterpriseServer.Base.Documentation.TaggedItems;
using TalleRex.EnterpriseServer.Base.Documentation.Tags;
using TalleRex.EnterpriseServer.Controllers;
using TalleRex.EnterpriseServer.Code.Documentation.Passwords;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Base.WindowsAgent;

namespace TalleRex.EnterpriseServer.ClientBuiltin
{
    public class esPasswords
    {
        /// <summary>
        /// Created once per instance and shared by every method; the passwords and log controllers
        /// are reached only through it.
        /// </summary>
        private readonly esPasswordsController _base;

        public esPasswords(IPasswordsController passwordsController, IPasswordsLogController passwordsLogController, SecurityContext securityContext)
        {
            _base = new esPasswordsController(passwordsController, passwordsLogController, securityContext);
        }

        /// <summary>
        /// startRow and maximumRows select the page, and fillUserAccess defaults to false, so
        /// callers that omit it pass false; all values reach GetPasswordsPaged in the same order.
        /// </summary>
        public async Task<PasswordsPaged> GetPasswordsPagedAsync(int userId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows, TaggedItem[] tags, bool showDeleted, bool fillUserAccess = false)
        {
            return await Task.Run(() =>
            {
                return _base.GetPasswordsPaged(userId, filterColumn, filterValue, sortColumn, startRow, maximumRows, tags, showDeleted, fillUserAccess);
            });
        }

        /// <summary>
        /// There is no Task.Run here because the controller method returns a task itself, so any
        /// synchronous part of that method runs on the caller's thread.
        /// </summary>
        public async Task<int> GetActivePasswordsCountByUserIdAsync(int userId)
        {
            return await _base.GetActivePasswordsCountByUserId(userId);
        }

        public async Task<bool> IsSendPasswordsRequiresAuthorizationEnforcedAsync(int userId)
        {
            return await Task.Run(() =>
            {
                return _base.IsSendPasswordsRequiresAuthorizationEnforced(userId);
            });
        }

        /// <summary>
        /// Takes the same paging and filter parameters as GetPasswordsPagedAsync plus the tag type
        /// and linked item identifiers, all forwarded in declaration order.
        /// </summary>
        public async Task<PasswordsPaged> GetRelatedPasswordsByTagsPagedAsync(int userId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows, int tagType, int tagTypeId, int linkedItemId, int linkedItemType, bool showDeleted, bool fillUserAccess = false)
        {
            return await Task.Run(() =>
            {
                return _base.GetRelatedPasswordsByTagsPaged(userId, filterColumn, filterValue, sortColumn, startRow, maximumRows, tagType, tagTypeId, linkedItemId, linkedItemType, showDeleted, fillUserAccess);
            });
        }

        /// <summary>
        /// Returns the int produced by AddPassword; the created and updated dates and user ids are
        /// taken from the caller as given, and this wrapper fills in none of them.
        /// </summary>
        public async Task<int> AddPasswordAsync(string description, bool isPrivate, int userId, TagItemModel[] tagTypes, LinkedItemType linkedItemType, DateTime createdDate, DateTime updatedDate, int createdBy, int updatedBy, string value, bool notifyOnAccess)
        {
            return await Task.Run(() =>
            {
                return _base.AddPassword(description, isPrivate, userId, tagTypes, linkedItemType, createdDate, updatedDate, createdBy, updatedBy, value, notifyOnAccess);
            });
        }

        /// <summary>
        /// The returned task completes once DeletePassword returns, and an exception from it is
        /// rethrown when the task is awaited.
        /// </summary>
        public async Task DeletePasswordAsync(int id)
        {
            await Task.Run(() =>
            {
                _base.DeletePassword(id);
            });
        }

        /// <summary>
        /// Awaited directly because the controller already returns a task.
        /// </summary>
        public async Task<bool> IsOrganizationUserPasswordsExistsAsync(int accountId)
        {
            return await _base.IsOrganizationUserPasswordsExists(accountId);
        }

        /// <summary>
        /// Pairs with EnablePasswordAsync, which forwards the same kind of id to the opposite
        /// controller method.
        /// </summary>
        public async Task DisablePasswordAsync(int id)
        {
            await Task.Run(() =>
            {
                _base.DisablePassword(id);
            });
        }

        /// <summary>
        /// The tag type and linked type enums go to UnlinkPasswordFromItem together with the
        /// password and item ids.
        /// </summary>
        public async Task UnlinkPasswordFromItemAsync(int passwordId, int linkedItemId, TagType itemTagType, LinkedItemType itemLinkedType)
        {
            await Task.Run(() =>
            {
                _base.UnlinkPasswordFromItem(passwordId, linkedItemId, itemTagType, itemLinkedType);
            });
        }

        public async Task EnablePasswordAsync(int id)
        {
            await Task.Run(() =>
            {
                _base.EnablePassword(id);
            });
        }

        public async Task<Password> GetPasswordByIdAsync(int id)
        {
            return await Task.Run(() =>
            {
                return _base.GetPasswordById(id);
            });
        }

        public async Task<PasswordHistory[]> GetPasswordsHistoryAsync(int id)
        {
            return await Task.Run(() =>
            {
                return _base.GetPasswordsHistory(id);
            });
        }

        /// <summary>
        /// Awaited directly; passwordId and queryOptions reach the controller unchanged, and its
        /// PagedData result is returned as is.
        /// </summary>
        public async Task<PagedData<PasswordShareHistory>> GetPasswordShareHistoryAsync(int passwordId, DataQueryOptions queryOptions)
        {
            return await _base.GetPasswordShareHistory(passwordId, queryOptions);
        }

        /// <summary>
        /// The value string is forwarded to UpdateMfaSecretKey as received, and this wrapper does
        /// not check it.
        /// </summary>
        public async Task UpdateMfaSecretKeyAsync(int passwordId, string value)
        {
            await Task.Run(() =>
            {
                _base.UpdateMfaSecretKey(passwordId, value);
            });
        }

        /// <summary>
        /// selectedTags is passed on as the array received, along with the other fields to update.
        /// </summary>
        public async Task UpdatePasswordWithTagsAsync(int passwordId, string description, bool isPrivate, TagItemModel[] selectedTags, int updatedBy, string value, bool notifyOnAccess)
        {
            await Task.Run(() =>
            {
                _base.UpdatePasswordWithTags(passwordId, description, isPrivate, selectedTags, updatedBy, value, notifyOnAccess);
            });
        }

        public async Task<PasswordsLogPaged> GetPasswordsLogPagedAsync(int passwordId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows)
        {
            return await Task.Run(() =>
            {
                return _base.GetPasswordsLogPaged(passwordId, filterColumn, filterValue, sortColumn, startRow, maximumRows);
            });
        }

        /// <summary>
        /// passwordRequestType is forwarded with the id here, as it is in the MFA key, key
        /// existence and one-time code reads that follow.
        /// </summary>
        public async Task<string> GetPasswordValueByIdAsync(int id, PasswordRequestType passwordRequestType)
        {
            return await Task.Run(() =>
            {
                return _base.GetPasswordValueById(id, passwordRequestType);
            });
        }

        public async Task<string> GetMfaSecretKeyByPasswordIdAsync(int id, PasswordRequestType passwordRequestType)
        {
            return await Task.Run(() =>
            {
                return _base.GetMfaSecretKeyByPasswordId(id, passwordRequestType);
            });
        }

        public async Task<bool> IsMfaSecretKeyExistsByPasswordIdAsync(int id, PasswordRequestType passwordRequestType)
        {
            return await Task.Run(() =>
            {
                return _base.IsMfaSecretKeyExistsByPasswordId(id, passwordRequestType);
            });
        }

        public async Task<AuthOtpCode> GetTotPasswordAsync(int passwordId, PasswordRequestType passwordRequestType)
        {
            return await Task.Run(() =>
            {
                return _base.GetTotPassword(passwordId, passwordRequestType);
            });
        }

        /// <summary>
        /// The version string goes to GetPasswordValueByIdVersion unchanged, without
        /// passwordRequestType.
        /// </summary>
        public async Task<string> GetPasswordValueByIdVersionAsync(int id, string version)
        {
            return await Task.Run(() =>
            {
                return _base.GetPasswordValueByIdVersion(id, version);
            });
        }

        /// <summary>
        /// ids.ToList() runs inside the Task.Run delegate, so a null array throws there and the
        /// ArgumentNullException surfaces when the task is awaited. An empty array gives an empty
        /// list that is still forwarded.
        /// </summary>
        public async Task SetRequiresAuthorizationAsync(int[] ids, bool required)
        {
            await Task.Run(() =>
            {
                _base.SetRequiresAuthorization(ids.ToList(), required);
            });
        }

        /// <summary>
        /// The item, account and customer ids are forwarded in that order, and the controller's int
        /// is returned.
        /// </summary>
        public async Task<int> GetPasswordIdAsync(int itemId, int accountId, int customerId)
        {
            return await Task.Run(() =>
            {
                return _base.GetPasswordId(itemId, accountId, customerId);
            });
        }

        public async Task SavePasswordByNameAsync(int packageId, string name, string password)
        {
            await Task.Run(() =>
            {
                _base.SavePasswordByName(packageId, name, password);
            });
        }

        /// <summary>
        /// Takes no arguments and returns the result of KeyVaultAvailable, computed on a thread
        /// pool thread.
        /// </summary>
        public async Task<bool> KeyVaultAvailableAsync()
        {
            return await Task.Run(() =>
            {
                return _base.KeyVaultAvailable();
            });
        }

        /// <summary>
        /// Returns the string from GenerateDevicePassword; RemoveDevicePasswordAsync takes the same
        /// deviceId and description pair.
        /// </summary>
        public async Task<string> GenerateDevicePasswordAsync(Guid deviceId, string description, bool isPrivate)
        {
            return await Task.Run(() =>
            {
                return _base.GenerateDevicePassword(deviceId, description, isPrivate);
            });
        }

        public async Task RemoveDevicePasswordAsync(Guid deviceId, string description)
        {
            await Task.Run(() =>
            {
                _base.RemoveDevicePassword(deviceId, description);
            });
        }

        /// <summary>
        /// The keys array is forwarded as received, together with the device Guid.
        /// </summary>
        public async Task SaveBitLockerRecoveryKeysAsync(Guid deviceGuid, BitLockerRecoveryKeyInfo[] keys)
        {
            await Task.Run(() =>
            {
                _base.SaveBitLockerRecoveryKeys(deviceGuid, keys);
            });
        }

        /// <summary>
        /// checkVault is passed through unchanged with the device Guid and drive letter.
        /// </summary>
        public async Task<bool> IsBitLockerKeySavedAsync(Guid deviceGuid, string driveLetter, bool checkVault)
        {
            return await Task.Run(() =>
            {
                return _base.IsBitLockerKeySaved(deviceGuid, driveLetter, checkVault);
            });
        }

        public async Task<PasswordManagerButton> GetPasswordManagementButtonAsync()
        {
            return await Task.Run(() =>
            {
                return _base.GetPasswordManagementButton();
            });
        }
    }
}
