namespace TalleRex.Providers.Base.PBX
{
    /// <summary>Renvedor PBX: tenants, their extensions and DIDs.</summary>
    public interface IRenvedorPbxServer
    {
        /// <summary>Tests the given server and key rather than the stored settings.</summary>
        bool TestConnection(string serverUrl, string apiKey);

        List<RenvedorTenantInfo> GetTenants();

        RenvedorTenantInfo GetTenant(int renvedorObjectId);

        /// <summary>Returns the PBX object id of the new tenant.</summary>
        int CreateTenant(string code, string name, int extensionStart, int extensionEnd);

        void UpdateTenant(int renvedorObjectId, RenvedorTenantInfo tenant);

        void DeleteTenant(int renvedorObjectId);

        List<RenvedorExtensionInfo> GetExtensions(string tenantCode);

        void PushTeamsCredentials(string tenantCode, string clientId, string clientSecret);

        void ClearTeamsCredentials(string tenantCode);

        void UpdateExtensionName(string tenantCode, int renvedorExtensionId, string newName);

        void DeleteExtension(string tenantCode, int renvedorExtensionId);

        List<RenvedorDidInfo> GetDids(string tenantCode);

        List<RenvedorDidDestination> GetDidDestinations(string tenantCode, int didId);

        void UpdateDidComment(string tenantCode, int didId, string newComment);
    }
}
