using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.EnterpriseServer.Base.Documentation.Passwords;
using TalleRex.EnterpriseServer.Base.Documentation.TaggedItems;
using TalleRex.EnterpriseServer.Base.Documentation.Tags;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Base.WindowsAgent;

namespace TalleRex.EnterpriseServer.Code.Documentation.Passwords
{
    /// <summary>
    /// Stores passwords (values in the key vault), their tags, history, shares and device keys.
    /// </summary>
    public interface IPasswordsController
    {
        PasswordsPaged GetPasswordsPaged(int userId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows, TaggedItem[] tags, bool showDeleted, bool fillUserAccess);
        Task<int> GetActivePasswordsCountByUserId(int userId);
        bool IsSendPasswordsRequiresAuthorizationEnforced(int userId);
        PasswordsPaged GetRelatedPasswordsByTagsPaged(int userId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows, int tagType, int tagTypeId, int linkedItemId, int linkedItemType, bool showDeleted, bool fillUserAccess);
        int AddPassword(string description, bool isPrivate, int userId, TagItemModel[] tagTypes, LinkedItemType linkedItemType, DateTime createdDate, DateTime updatedDate, int createdBy, int updatedBy, string value, bool notifyOnAccess);
        void DeletePassword(int id);
        Task<bool> IsOrganizationUserPasswordsExists(int accountId);
        void DisablePassword(int id);
        void UnlinkPasswordFromItem(int passwordId, int linkedItemId, TagType itemTagType, LinkedItemType itemLinkedType);
        void EnablePassword(int id);
        Password GetPasswordById(int id);
        PasswordHistory[] GetPasswordsHistory(int id);
        Task<PagedData<PasswordShareHistory>> GetPasswordShareHistory(int passwordId, DataQueryOptions queryOptions);
        void UpdateMfaSecretKey(int passwordId, string value);
        void UpdatePasswordWithTags(int passwordId, string description, bool isPrivate, TagItemModel[] selectedTags, int updatedBy, string value, bool notifyOnAccess);
        string GetPasswordValueById(int id, PasswordRequestType passwordRequestType);
        string GetMfaSecretKeyByPasswordId(int id, PasswordRequestType passwordRequestType);
        bool IsMfaSecretKeyExistsByPasswordId(int id, PasswordRequestType passwordRequestType);
        AuthOtpCode GetTotPassword(int passwordId, PasswordRequestType passwordRequestType);
        string GetPasswordValueByIdVersion(int id, string version);
        void SetRequiresAuthorization(List<int> ids, bool required);
        int GetPasswordId(int itemId, int accountId, int customerId);
        void SavePasswordByName(int packageId, string name, string password);
        bool KeyVaultAvailable();
        string GenerateDevicePassword(Guid deviceId, string description, bool isPrivate);
        void RemoveDevicePassword(Guid deviceId, string description);
        void SaveBitLockerRecoveryKeys(Guid deviceGuid, BitLockerRecoveryKeyInfo[] keys);
        bool IsBitLockerKeySaved(Guid deviceGuid, string driveLetter, bool checkVault);
        PasswordManagerButton GetPasswordManagementButton();
    }
}
