using System;
using System.ServiceModel;
using System.Threading.Tasks;

namespace TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.UserAdmin
{
    [ServiceContractAttribute(Namespace = "http://www.smartertools.com/smarterstats/UserAdmin.asmx", ConfigurationName = "TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.UserAdmin.UserAdminSoap")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    internal interface UserAdminSoap
    {
        [OperationContractAttribute(Action = "http://www.smartertools.com/smarterstats/UserAdmin.asmx/AddUser", ReplyAction = "*")]
        [XmlSerializerFormatAttribute(SupportFaults = true)]
        GenericResult AddUser(string authUserName, string authPassword, int SiteID, string UserName, string Password, string FirstName, string LastName, bool IsAdmin);

        [OperationContractAttribute(Action = "http://www.smartertools.com/smarterstats/UserAdmin.asmx/AddUser", ReplyAction = "*")]
        Task<GenericResult> AddUserAsync(string authUserName, string authPassword, int SiteID, string UserName, string Password, string FirstName, string LastName, bool IsAdmin);

        [OperationContractAttribute(Action = "http://www.smartertools.com/smarterstats/UserAdmin.asmx/UpdateUser", ReplyAction = "*")]
        [XmlSerializerFormatAttribute(SupportFaults = true)]
        GenericResult UpdateUser(string authUserName, string authPassword, int SiteID, string UserName, string Password, string FirstName, string LastName, bool IsAdmin);

        [OperationContractAttribute(Action = "http://www.smartertools.com/smarterstats/UserAdmin.asmx/UpdateUser", ReplyAction = "*")]
        Task<GenericResult> UpdateUserAsync(string authUserName, string authPassword, int SiteID, string UserName, string Password, string FirstName, string LastName, bool IsAdmin);

        [OperationContractAttribute(Action = "http://www.smartertools.com/smarterstats/UserAdmin.asmx/AddUser2", ReplyAction = "*")]
        [XmlSerializerFormatAttribute(SupportFaults = true)]
        GenericResult AddUser2(string authUserName, string authPassword, int SiteID, string UserName, string Password, string FirstName, string LastName, bool IsAdmin, string[] properties);

        [OperationContractAttribute(Action = "http://www.smartertools.com/smarterstats/UserAdmin.asmx/AddUser2", ReplyAction = "*")]
        Task<GenericResult> AddUser2Async(string authUserName, string authPassword, int SiteID, string UserName, string Password, string FirstName, string LastName, bool IsAdmin, string[] properties);

        [OperationContractAttribute(Action = "http://www.smartertools.com/smarterstats/UserAdmin.asmx/UpdateUser2", ReplyAction = "*")]
        [XmlSerializerFormatAttribute(SupportFaults = true)]
        GenericResult UpdateUser2(string authUserName, string authPassword, int SiteID, string UserName, string Password, string FirstName, string LastName, bool IsAdmin, string[] properties);

        [OperationContractAttribute(Action = "http://www.smartertools.com/smarterstats/UserAdmin.asmx/UpdateUser2", ReplyAction = "*")]
        Task<GenericResult> UpdateUser2Async(string authUserName, string authPassword, int SiteID, string UserName, string Password, string FirstName, string LastName, bool IsAdmin, string[] properties);

        [OperationContractAttribute(Action = "http://www.smartertools.com/smarterstats/UserAdmin.asmx/DeleteUser", ReplyAction = "*")]
        [XmlSerializerFormatAttribute(SupportFaults = true)]
        GenericResult DeleteUser(string authUserName, string authPassword, int SiteID, string UserName);

        [OperationContractAttribute(Action = "http://www.smartertools.com/smarterstats/UserAdmin.asmx/DeleteUser", ReplyAction = "*")]
        Task<GenericResult> DeleteUserAsync(string authUserName, string authPassword, int SiteID, string UserName);

        [OperationContractAttribute(Action = "http://www.smartertools.com/smarterstats/UserAdmin.asmx/GetUser", ReplyAction = "*")]
        [XmlSerializerFormatAttribute(SupportFaults = true)]
        UserInfoResult GetUser(string authUserName, string authPassword, int SiteID, string UserName);

        [OperationContractAttribute(Action = "http://www.smartertools.com/smarterstats/UserAdmin.asmx/GetUser", ReplyAction = "*")]
        Task<UserInfoResult> GetUserAsync(string authUserName, string authPassword, int SiteID, string UserName);

        [OperationContractAttribute(Action = "http://www.smartertools.com/smarterstats/UserAdmin.asmx/GetUser2", ReplyAction = "*")]
        [XmlSerializerFormatAttribute(SupportFaults = true)]
        UserInfoResult2 GetUser2(string authUserName, string authPassword, int SiteID, string UserName);

        [OperationContractAttribute(Action = "http://www.smartertools.com/smarterstats/UserAdmin.asmx/GetUser2", ReplyAction = "*")]
        Task<UserInfoResult2> GetUser2Async(string authUserName, string authPassword, int SiteID, string UserName);

        [OperationContractAttribute(Action = "http://www.smartertools.com/smarterstats/UserAdmin.asmx/GetUsers", ReplyAction = "*")]
        [XmlSerializerFormatAttribute(SupportFaults = true)]
        UserInfoResultArray GetUsers(string authUserName, string authPassword, int SiteID);

        [OperationContractAttribute(Action = "http://www.smartertools.com/smarterstats/UserAdmin.asmx/GetUsers", ReplyAction = "*")]
        Task<UserInfoResultArray> GetUsersAsync(string authUserName, string authPassword, int SiteID);

        [OperationContractAttribute(Action = "http://www.smartertools.com/smarterstats/UserAdmin.asmx/GetUsers2", ReplyAction = "*")]
        [XmlSerializerFormatAttribute(SupportFaults = true)]
        UserInfoResultArray2 GetUsers2(string authUserName, string authPassword, int SiteID);

        [OperationContractAttribute(Action = "http://www.smartertools.com/smarterstats/UserAdmin.asmx/GetUsers2", ReplyAction = "*")]
        Task<UserInfoResultArray2> GetUsers2Async(string authUserName, string authPassword, int SiteID);

        [OperationContractAttribute(Action = "http://www.smartertools.com/smarterstats/UserAdmin.asmx/SetSiteOwner", ReplyAction = "*")]
        [XmlSerializerFormatAttribute(SupportFaults = true)]
        GenericResult SetSiteOwner(string authUserName, string authPassword, int SiteID, string UserName);

        [OperationContractAttribute(Action = "http://www.smartertools.com/smarterstats/UserAdmin.asmx/SetSiteOwner", ReplyAction = "*")]
        Task<GenericResult> SetSiteOwnerAsync(string authUserName, string authPassword, int SiteID, string UserName);

        [OperationContractAttribute(Action = "http://www.smartertools.com/smarterstats/UserAdmin.asmx/ValidateLogin", ReplyAction = "*")]
        [XmlSerializerFormatAttribute(SupportFaults = true)]
        LoginResult ValidateLogin(string authUserName, string authPassword, int SiteID, string UserName, string Password);

        [OperationContractAttribute(Action = "http://www.smartertools.com/smarterstats/UserAdmin.asmx/ValidateLogin", ReplyAction = "*")]
        Task<LoginResult> ValidateLoginAsync(string authUserName, string authPassword, int SiteID, string UserName, string Password);
    }
}
