namespace TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.SiteAdmin {

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://www.smartertools.com/smarterstats/SiteAdmin.asmx", ConfigurationName="TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.SiteAdmin.SiteAdminSoap")]
    internal interface SiteAdminSoap {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.smartertools.com/smarterstats/SiteAdmin.asmx/AddSite", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.SiteAdmin.GenericResult AddSite(string authUserName, string authPassword, string soUserName, string soPassword, string soFirstName, string soLastName, int ServerID, int SiteID, string DomainName, string LogDirectory, string LogFormat, string LogWildcard, int LogDaysBeforeDelete, string SmarterLogDirectory, int SmarterLogMonthsBeforeDelete, string ExportPath, string ExportPathURL, int TimeZoneID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.smartertools.com/smarterstats/SiteAdmin.asmx/AddSite", ReplyAction="*")]
        System.Threading.Tasks.Task<TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.SiteAdmin.GenericResult> AddSiteAsync(string authUserName, string authPassword, string soUserName, string soPassword, string soFirstName, string soLastName, int ServerID, int SiteID, string DomainName, string LogDirectory, string LogFormat, string LogWildcard, int LogDaysBeforeDelete, string SmarterLogDirectory, int SmarterLogMonthsBeforeDelete, string ExportPath, string ExportPathURL, int TimeZoneID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.smartertools.com/smarterstats/SiteAdmin.asmx/AddSite2", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.SiteAdmin.GenericResult AddSite2(string authUserName, string authPassword, string soUserName, string soPassword, string soFirstName, string soLastName, int ServerID, int SiteID, string DomainName, string LogDirectory, string LogFormat, string LogWildcard, int LogDaysBeforeDelete, string SmarterLogDirectory, int SmarterLogMonthsBeforeDelete, string ExportPath, string ExportPathURL, int TimeZoneIndex);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.smartertools.com/smarterstats/SiteAdmin.asmx/AddSite2", ReplyAction="*")]
        System.Threading.Tasks.Task<TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.SiteAdmin.GenericResult> AddSite2Async(string authUserName, string authPassword, string soUserName, string soPassword, string soFirstName, string soLastName, int ServerID, int SiteID, string DomainName, string LogDirectory, string LogFormat, string LogWildcard, int LogDaysBeforeDelete, string SmarterLogDirectory, int SmarterLogMonthsBeforeDelete, string ExportPath, string ExportPathURL, int TimeZoneIndex);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.smartertools.com/smarterstats/SiteAdmin.asmx/AddSite3", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.SiteAdmin.GenericResult AddSite3(string authUserName, string authPassword, string soUserName, string soPassword, string soFirstName, string soLastName, int ServerID, int SiteID, string DomainName, string LogFormat, TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.SiteAdmin.ConfigLogLocation[] LogLocations, string SmarterLogDirectory, int SmarterLogMonthsBeforeDelete, string ExportPath, string ExportPathURL, int TimeZoneIndex);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.smartertools.com/smarterstats/SiteAdmin.asmx/AddSite3", ReplyAction="*")]
        System.Threading.Tasks.Task<TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.SiteAdmin.GenericResult> AddSite3Async(string authUserName, string authPassword, string soUserName, string soPassword, string soFirstName, string soLastName, int ServerID, int SiteID, string DomainName, string LogFormat, TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.SiteAdmin.ConfigLogLocation[] LogLocations, string SmarterLogDirectory, int SmarterLogMonthsBeforeDelete, string ExportPath, string ExportPathURL, int TimeZoneIndex);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.smartertools.com/smarterstats/SiteAdmin.asmx/AddSite4", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.SiteAdmin.GenericResult AddSite4(string authUserName, string authPassword, string soUserName, string soPassword, string soFirstName, string soLastName, int ServerID, int SiteID, string DomainName, string DomainUrl, string LogFormat, TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.SiteAdmin.ConfigLogLocation[] LogLocations, string SmarterLogDirectory, int SmarterLogMonthsBeforeDelete, string ExportPath, string ExportPathURL, int TimeZoneIndex);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.smartertools.com/smarterstats/SiteAdmin.asmx/AddSite4", ReplyAction="*")]
        System.Threading.Tasks.Task<TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.SiteAdmin.GenericResult> AddSite4Async(string authUserName, string authPassword, string soUserName, string soPassword, string soFirstName, string soLastName, int ServerID, int SiteID, string DomainName, string DomainUrl, string LogFormat, TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.SiteAdmin.ConfigLogLocation[] LogLocations, string SmarterLogDirectory, int SmarterLogMonthsBeforeDelete, string ExportPath, string ExportPathURL, int TimeZoneIndex);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.smartertools.com/smarterstats/SiteAdmin.asmx/AddSite5", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.SiteAdmin.GenericResult AddSite5(string authUserName, string authPassword, string soUserName, string soPassword, string soFirstName, string soLastName, int ServerID, int SiteID, string DomainName, string DomainUrl, string LogFormat, TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.SiteAdmin.ConfigLogLocation[] LogLocations, string SmarterLogDirectory, int SmarterLogMonthsBeforeDelete, string ExportPath, string ExportPathURL, int TimeZoneIndex, int AuthenticationMethod);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.smartertools.com/smarterstats/SiteAdmin.asmx/AddSite5", ReplyAction="*")]
        System.Threading.Tasks.Task<TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.SiteAdmin.GenericResult> AddSite5Async(string authUserName, string authPassword, string soUserName, string soPassword, string soFirstName, string soLastName, int ServerID, int SiteID, string DomainName, string DomainUrl, string LogFormat, TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.SiteAdmin.ConfigLogLocation[] LogLocations, string SmarterLogDirectory, int SmarterLogMonthsBeforeDelete, string ExportPath, string ExportPathURL, int TimeZoneIndex, int AuthenticationMethod);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.smartertools.com/smarterstats/SiteAdmin.asmx/AddSiteWithFTP", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.SiteAdmin.GenericResult AddSiteWithFTP(string authUserName, string authPassword, string soUserName, string soPassword, string soFirstName, string soLastName, int ServerID, int SiteID, string DomainName, string LogFormat, string LogWildcard, int LogDaysBeforeDelete, string SmarterLogDirectory, int SmarterLogMonthsBeforeDelete, string ExportPath, string ExportPathURL, int TimeZoneID, string Directory, string ProxyType, string ProxyAddress, int ProxyPort, string ProxyUserName, string ProxyPassword, string Server, int Port, string Username, string Password, int IntervalHours);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.smartertools.com/smarterstats/SiteAdmin.asmx/AddSiteWithFTP", ReplyAction="*")]
        System.Threading.Tasks.Task<TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.SiteAdmin.GenericResult> AddSiteWithFTPAsync(string authUserName, string authPassword, string soUserName, string soPassword, string soFirstName, string soLastName, int ServerID, int SiteID, string DomainName, string LogFormat, string LogWildcard, int LogDaysBeforeDelete, string SmarterLogDirectory, int SmarterLogMonthsBeforeDelete, string ExportPath, string ExportPathURL, int TimeZoneID, string Directory, string ProxyType, string ProxyAddress, int ProxyPort, string ProxyUserName, string ProxyPassword, string Server, int Port, string Username, string Password, int IntervalHours);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.smartertools.com/smarterstats/SiteAdmin.asmx/AddSiteWithFTP2", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.SiteAdmin.GenericResult AddSiteWithFTP2(string authUserName, string authPassword, string soUserName, string soPassword, string soFirstName, string soLastName, int ServerID, int SiteID, string DomainName, string LogFormat, string LogWildcard, int LogDaysBeforeDelete, string SmarterLogDirectory, int SmarterLogMonthsBeforeDelete, string ExportPath, string ExportPathURL, int TimeZoneIndex, string Directory, string ProxyType, string ProxyAddress, int ProxyPort, string ProxyUserName, string ProxyPassword, string Server, int Port, string Username, string Password, int IntervalHours);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.smartertools.com/smarterstats/SiteAdmin.asmx/AddSiteWithFTP2", ReplyAction="*")]
        System.Threading.Tasks.Task<TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.SiteAdmin.GenericResult> AddSiteWithFTP2Async(string authUserName, string authPassword, string soUserName, string soPassword, string soFirstName, string soLastName, int ServerID, int SiteID, string DomainName, string LogFormat, string LogWildcard, int LogDaysBeforeDelete, string SmarterLogDirectory, int SmarterLogMonthsBeforeDelete, string ExportPath, string ExportPathURL, int TimeZoneIndex, string Directory, string ProxyType, string ProxyAddress, int ProxyPort, string ProxyUserName, string ProxyPassword, string Server, int Port, string Username, string Password, int IntervalHours);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.smartertools.com/smarterstats/SiteAdmin.asmx/AddSiteWithFTP3", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.SiteAdmin.GenericResult AddSiteWithFTP3(string authUserName, string authPassword, string soUserName, string soPassword, string soFirstName, string soLastName, int ServerID, int SiteID, string DomainName, string LogFormat, string LogWildcard, int LogDaysBeforeDelete, string SmarterLogDirectory, int SmarterLogMonthsBeforeDelete, string ExportPath, string ExportPathURL, int TimeZoneIndex, string Directory, string ProxyType, string ProxyAddress, int ProxyPort, string ProxyUserName, string ProxyPassword, string Server, int Port, string Username, string Password, int IntervalHours, int AuthenticationMethod);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.smartertools.com/smarterstats/SiteAdmin.asmx/AddSiteWithFTP3", ReplyAction="*")]
        System.Threading.Tasks.Task<TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.SiteAdmin.GenericResult> AddSiteWithFTP3Async(string authUserName, string authPassword, string soUserName, string soPassword, string soFirstName, string soLastName, int ServerID, int SiteID, string DomainName, string LogFormat, string LogWildcard, int LogDaysBeforeDelete, string SmarterLogDirectory, int SmarterLogMonthsBeforeDelete, string ExportPath, string ExportPathURL, int TimeZoneIndex, string Directory, string ProxyType, string ProxyAddress, int ProxyPort, string ProxyUserName, string ProxyPassword, string Server, int Port, string Username, string Password, int IntervalHours, int AuthenticationMethod);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.smartertools.com/smarterstats/SiteAdmin.asmx/DeleteSite", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.SiteAdmin.GenericResult DeleteSite(string authUserName, string authPassword, int SiteID, bool DeleteFiles);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.smartertools.com/smarterstats/SiteAdmin.asmx/DeleteSite", ReplyAction="*")]
        System.Threading.Tasks.Task<TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.SiteAdmin.GenericResult> DeleteSiteAsync(string authUserName, string authPassword, int SiteID, bool DeleteFiles);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.smartertools.com/smarterstats/SiteAdmin.asmx/DeleteSiteByName", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.SiteAdmin.GenericResult DeleteSiteByName(string authUserName, string authPassword, string SiteName, bool DeleteFiles);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.smartertools.com/smarterstats/SiteAdmin.asmx/DeleteSiteByName", ReplyAction="*")]
        System.Threading.Tasks.Task<TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.SiteAdmin.GenericResult> DeleteSiteByNameAsync(string authUserName, string authPassword, string SiteName, bool DeleteFiles);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.smartertools.com/smarterstats/SiteAdmin.asmx/GetAllSites", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.SiteAdmin.SiteInfoArrayResult GetAllSites(string authUserName, string authPassword, bool IncludeDetails);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.smartertools.com/smarterstats/SiteAdmin.asmx/GetAllSites", ReplyAction="*")]
        System.Threading.Tasks.Task<TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.SiteAdmin.SiteInfoArrayResult> GetAllSitesAsync(string authUserName, string authPassword, bool IncludeDetails);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.smartertools.com/smarterstats/SiteAdmin.asmx/GetAllSites2", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.SiteAdmin.SiteSettingInfoArrayResult GetAllSites2(string authUserName, string authPassword, bool IncludeDetails);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.smartertools.com/smarterstats/SiteAdmin.asmx/GetAllSites2", ReplyAction="*")]
        System.Threading.Tasks.Task<TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.SiteAdmin.SiteSettingInfoArrayResult> GetAllSites2Async(string authUserName, string authPassword, bool IncludeDetails);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.smartertools.com/smarterstats/SiteAdmin.asmx/GetRequestedSettings", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.SiteAdmin.GetRequestedSettingsResponse GetRequestedSettings(TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.SiteAdmin.GetRequestedSettingsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.smartertools.com/smarterstats/SiteAdmin.asmx/GetRequestedSettings", ReplyAction="*")]
        System.Threading.Tasks.Task<TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.SiteAdmin.GetRequestedSettingsResponse> GetRequestedSettingsAsync(TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.SiteAdmin.GetRequestedSettingsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.smartertools.com/smarterstats/SiteAdmin.asmx/GetSite", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.SiteAdmin.SiteInfoResult GetSite(string authUserName, string authPassword, int SiteID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.smartertools.com/smarterstats/SiteAdmin.asmx/GetSite", ReplyAction="*")]
        System.Threading.Tasks.Task<TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.SiteAdmin.SiteInfoResult> GetSiteAsync(string authUserName, string authPassword, int SiteID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.smartertools.com/smarterstats/SiteAdmin.asmx/GetSite2", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.SiteAdmin.SiteSettingInfoResult GetSite2(string authUserName, string authPassword, int SiteID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.smartertools.com/smarterstats/SiteAdmin.asmx/GetSite2", ReplyAction="*")]
        System.Threading.Tasks.Task<TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.SiteAdmin.SiteSettingInfoResult> GetSite2Async(string authUserName, string authPassword, int SiteID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.smartertools.com/smarterstats/SiteAdmin.asmx/GetSiteByName", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.SiteAdmin.SiteSettingInfoResult GetSiteByName(string authUserName, string authPassword, string siteName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.smartertools.com/smarterstats/SiteAdmin.asmx/GetSiteByName", ReplyAction="*")]
        System.Threading.Tasks.Task<TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.SiteAdmin.SiteSettingInfoResult> GetSiteByNameAsync(string authUserName, string authPassword, string siteName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.smartertools.com/smarterstats/SiteAdmin.asmx/GetSitesForServer", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.SiteAdmin.SiteInfoArrayResult GetSitesForServer(string authUserName, string authPassword, int ServerID, bool IncludeDetails);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.smartertools.com/smarterstats/SiteAdmin.asmx/GetSitesForServer", ReplyAction="*")]
        System.Threading.Tasks.Task<TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.SiteAdmin.SiteInfoArrayResult> GetSitesForServerAsync(string authUserName, string authPassword, int ServerID, bool IncludeDetails);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.smartertools.com/smarterstats/SiteAdmin.asmx/GetSitesForServer2", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.SiteAdmin.SiteSettingInfoArrayResult GetSitesForServer2(string authUserName, string authPassword, int ServerID, bool IncludeDetails);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.smartertools.com/smarterstats/SiteAdmin.asmx/GetSitesForServer2", ReplyAction="*")]
        System.Threading.Tasks.Task<TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.SiteAdmin.SiteSettingInfoArrayResult> GetSitesForServer2Async(string authUserName, string authPassword, int ServerID, bool IncludeDetails);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.smartertools.com/smarterstats/SiteAdmin.asmx/GetSiteStatus", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.SiteAdmin.SiteInfoResult GetSiteStatus(string authUserName, string authPassword, int SiteID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.smartertools.com/smarterstats/SiteAdmin.asmx/GetSiteStatus", ReplyAction="*")]
        System.Threading.Tasks.Task<TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.SiteAdmin.SiteInfoResult> GetSiteStatusAsync(string authUserName, string authPassword, int SiteID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.smartertools.com/smarterstats/SiteAdmin.asmx/MoveSite", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.SiteAdmin.GenericResult MoveSite(string authUserName, string authPassword, int SiteID, int DestServerID, string DestSmarterLogPath, string DestLogFilePath, string DestExportPath, string DestExportPathURL, bool CopyFiles);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.smartertools.com/smarterstats/SiteAdmin.asmx/MoveSite", ReplyAction="*")]
        System.Threading.Tasks.Task<TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.SiteAdmin.GenericResult> MoveSiteAsync(string authUserName, string authPassword, int SiteID, int DestServerID, string DestSmarterLogPath, string DestLogFilePath, string DestExportPath, string DestExportPathURL, bool CopyFiles);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.smartertools.com/smarterstats/SiteAdmin.asmx/MoveSite2", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.SiteAdmin.GenericResult MoveSite2(string authUserName, string authPassword, int SiteID, int DestServerID, string DestSmarterLogPath, TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.SiteAdmin.ConfigLogLocation[] DestConfigLogPaths, string DestExportPath, string DestExportPathURL, bool CopyFiles);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.smartertools.com/smarterstats/SiteAdmin.asmx/MoveSite2", ReplyAction="*")]
        System.Threading.Tasks.Task<TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.SiteAdmin.GenericResult> MoveSite2Async(string authUserName, string authPassword, int SiteID, int DestServerID, string DestSmarterLogPath, TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.SiteAdmin.ConfigLogLocation[] DestConfigLogPaths, string DestExportPath, string DestExportPathURL, bool CopyFiles);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.smartertools.com/smarterstats/SiteAdmin.asmx/SetRequestedSettings", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.SiteAdmin.GenericResult SetRequestedSettings(string authUserName, string authPassword, int SiteID, string[] keyValuePairs);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.smartertools.com/smarterstats/SiteAdmin.asmx/SetRequestedSettings", ReplyAction="*")]
        System.Threading.Tasks.Task<TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.SiteAdmin.GenericResult> SetRequestedSettingsAsync(string authUserName, string authPassword, int SiteID, string[] keyValuePairs);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.smartertools.com/smarterstats/SiteAdmin.asmx/UpdateSite", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.SiteAdmin.GenericResult UpdateSite(string authUserName, string authPassword, int SiteID, string DomainName, string LogDirectory, string LogFormat, string LogWildcard, int LogDaysBeforeDelete, string SmarterLogDirectory, int SmarterLogMonthsBeforeDelete, string ExportPath, string ExportPathURL, int TimeZoneID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.smartertools.com/smarterstats/SiteAdmin.asmx/UpdateSite", ReplyAction="*")]
        System.Threading.Tasks.Task<TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.SiteAdmin.GenericResult> UpdateSiteAsync(string authUserName, string authPassword, int SiteID, string DomainName, string LogDirectory, string LogFormat, string LogWildcard, int LogDaysBeforeDelete, string SmarterLogDirectory, int SmarterLogMonthsBeforeDelete, string ExportPath, string ExportPathURL, int TimeZoneID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.smartertools.com/smarterstats/SiteAdmin.asmx/UpdateSite2", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.SiteAdmin.GenericResult UpdateSite2(string authUserName, string authPassword, int SiteID, string DomainName, string LogDirectory, string LogFormat, string LogWildcard, int LogDaysBeforeDelete, string SmarterLogDirectory, int SmarterLogMonthsBeforeDelete, string ExportPath, string ExportPathURL, int TimeZoneIndex);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.smartertools.com/smarterstats/SiteAdmin.asmx/UpdateSite2", ReplyAction="*")]
        System.Threading.Tasks.Task<TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.SiteAdmin.GenericResult> UpdateSite2Async(string authUserName, string authPassword, int SiteID, string DomainName, string LogDirectory, string LogFormat, string LogWildcard, int LogDaysBeforeDelete, string SmarterLogDirectory, int SmarterLogMonthsBeforeDelete, string ExportPath, string ExportPathURL, int TimeZoneIndex);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.smartertools.com/smarterstats/SiteAdmin.asmx/UpdateSite3", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.SiteAdmin.GenericResult UpdateSite3(string authUserName, string authPassword, int SiteID, string DomainName, string LogFormat, TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.SiteAdmin.ConfigLogLocation[] LogLocations, string SmarterLogDirectory, int SmarterLogMonthsBeforeDelete, string ExportPath, string ExportPathURL, int TimeZoneIndex);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.smartertools.com/smarterstats/SiteAdmin.asmx/UpdateSite3", ReplyAction="*")]
        System.Threading.Tasks.Task<TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.SiteAdmin.GenericResult> UpdateSite3Async(string authUserName, string authPassword, int SiteID, string DomainName, string LogFormat, TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.SiteAdmin.ConfigLogLocation[] LogLocations, string SmarterLogDirectory, int SmarterLogMonthsBeforeDelete, string ExportPath, string ExportPathURL, int TimeZoneIndex);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.smartertools.com/smarterstats/SiteAdmin.asmx/UpdateSite4", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.SiteAdmin.GenericResult UpdateSite4(string authUserName, string authPassword, int SiteID, string DomainName, string LogFormat, TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.SiteAdmin.ConfigLogLocation[] LogLocations, string SmarterLogDirectory, int SmarterLogMonthsBeforeDelete, string ExportPath, string ExportPathURL, int TimeZoneIndex, int AuthenticationMethod);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.smartertools.com/smarterstats/SiteAdmin.asmx/UpdateSite4", ReplyAction="*")]
        System.Threading.Tasks.Task<TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.SiteAdmin.GenericResult> UpdateSite4Async(string authUserName, string authPassword, int SiteID, string DomainName, string LogFormat, TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.SiteAdmin.ConfigLogLocation[] LogLocations, string SmarterLogDirectory, int SmarterLogMonthsBeforeDelete, string ExportPath, string ExportPathURL, int TimeZoneIndex, int AuthenticationMethod);
    }
}
