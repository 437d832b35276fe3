using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.EnterpriseServer.Base.Documentation.Passwords;
using TalleRex.EnterpriseServer.Base.Documentation.TaggedItems;
using TalleRex.EnterpriseServer.Base.Documentation.Tags;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Documentation.Passwords;

namespace TalleRex.EnterpriseServer.Controllers;

/// <summary>
/// Controller behind esPasswords: passes each call on to the passwords service (the log to the passwords
/// log service), with the arguments as given.
/// </summary>
public class esPasswordsController
{
    private readonly IPasswordsController _passwordsController;
    private readonly IPasswordsLogController _passwordsLogController;
    private readonly SecurityContext _securityContext;

    public esPasswordsController(IPasswordsController passwordsController, IPasswordsLogController passwordsLogController, SecurityContext securityContext)
    {
        _passwordsController = passwordsController;
        _passwordsLogController = passwordsLogController;
        _securityContext = securityContext;
    }

    public PasswordsPaged GetPasswordsPaged(int userId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows, TaggedItem[] tags, bool showDeleted, bool fillUserAccess) => _passwordsController.GetPasswordsPaged(userId, filterColumn, filterValue, sortColumn, startRow, maximumRows, tags, showDeleted, fillUserAccess);

    public Task<int> GetActivePasswordsCountByUserId(int userId) => _passwordsController.GetActivePasswordsCountByUserId(userId);

    public bool IsSendPasswordsRequiresAuthorizationEnforced(int userId) => _passwordsController.IsSendPasswordsRequiresAuthorizationEnforced(userId);

    public PasswordsPaged GetRelatedPasswordsByTagsPaged(int userId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows, int tagType, int tagTypeId, int linkedItemId, int linkedItemType, bool showDeleted, bool fillUserAccess) => _passwordsController.GetRelatedPasswordsByTagsPaged(userId, filterColumn, filterValue, sortColumn, startRow, maximumRows, tagType, tagTypeId, linkedItemId, linkedItemType, showDeleted, fillUserAccess);

    public int AddPassword(string description, bool isPrivate, int userId, TagItemModel[] tagTypes, LinkedItemType linkedItemType, DateTime createdDate, DateTime updatedDate, int createdBy, int updatedBy, string value, bool notifyOnAccess) => _passwordsController.AddPassword(description, isPrivate, userId, tagTypes, linkedItemType, createdDate, updatedDate, createdBy, updatedBy, value, notifyOnAccess);

    public void DeletePassword(int id) => _passwordsController.DeletePassword(id);

    public Task<bool> IsOrganizationUserPasswordsExists(int accountId) => _passwordsController.IsOrganizationUserPasswordsExists(accountId);

    public void DisablePassword(int id) => _passwordsController.DisablePassword(id);

    public void UnlinkPasswordFromItem(int passwordId, int linkedItemId, TagType itemTagType, LinkedItemType itemLinkedType) => _passwordsController.UnlinkPasswordFromItem(passwordId, linkedItemId, itemTagType, itemLinkedType);

    public void EnablePassword(int id) => _passwordsController.EnablePassword(id);

    public Password GetPasswordById(int id) => _passwordsController.GetPasswordById(id);

    public PasswordHistory[] GetPasswordsHistory(int id) => _passwordsController.GetPasswordsHistory(id);

    public Task<PagedData<PasswordShareHistory>> GetPasswordShareHistory(int passwordId, DataQueryOptions queryOptions) => _passwordsController.GetPasswordShareHistory(passwordId, queryOptions);

    public void UpdateMfaSecretKey(int passwordId, string value) => _passwordsController.UpdateMfaSecretKey(passwordId, value);

    public void UpdatePasswordWithTags(int passwordId, string description, bool isPrivate, TagItemModel[] selectedTags, int updatedBy, string value, bool notifyOnAccess) => _passwordsController.UpdatePasswordWithTags(passwordId, description, isPrivate, selectedTags, updatedBy, value, notifyOnAccess);

    public PasswordsLogPaged GetPasswordsLogPaged(int passwordId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows) => _passwordsLogController.GetPasswordsLogPaged(passwordId, filterColumn, filterValue, sortColumn, startRow, maximumRows);

    public string GetPasswordValueById(int id, PasswordRequestType passwordRequestType) => _passwordsController.GetPasswordValueById(id, passwordRequestType);

    public string GetMfaSecretKeyByPasswordId(int id, PasswordRequestType passwordRequestType) => _passwordsController.GetMfaSecretKeyByPasswordId(id, passwordRequestType);

    public bool IsMfaSecretKeyExistsByPasswordId(int id, PasswordRequestType passwordRequestType) => _passwordsController.IsMfaSecretKeyExistsByPasswordId(id, passwordRequestType);

    public AuthOtpCode GetTotPassword(int passwordId, PasswordRequestType passwordRequestType) => _passwordsController.GetTotPassword(passwordId, passwordRequestType);

    public string GetPasswordValueByIdVersion(int id, string version) => _passwordsController.GetPasswordValueByIdVersion(id, version);

    public void SetRequiresAuthorization(List<int> ids, bool required) => _passwordsController.SetRequiresAuthorization(ids, required);

    public int GetPasswordId(int itemId, int accountId, int customerId) => _passwordsController.GetPasswordId(itemId, accountId, customerId);

    public void SavePasswordByName(int packageId, string name, string password) => _passwordsController.SavePasswordByName(packageId, name, password);

    public bool KeyVaultAvailable() => _passwordsController.KeyVaultAvailable();

    public string GenerateDevicePassword(Guid deviceId, string description, bool isPrivate) => _passwordsController.GenerateDevicePassword(deviceId, description, isPrivate);

    public void RemoveDevicePassword(Guid deviceId, string description) => _passwordsController.RemoveDevicePassword(deviceId, description);

    public void SaveBitLockerRecoveryKeys(Guid deviceGuid, BitLockerRecoveryKeyInfo[] keys) => _passwordsController.SaveBitLockerRecoveryKeys(deviceGuid, keys);

    public bool IsBitLockerKeySaved(Guid deviceGuid, string driveLetter, bool checkVault) => _passwordsController.IsBitLockerKeySaved(deviceGuid, driveLetter, checkVault);

    public PasswordManagerButton GetPasswordManagementButton() => _passwordsController.GetPasswordManagementButton();
}
