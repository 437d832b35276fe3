// Reply types of the SmarterStats UserAdmin.asmx service used by UserAdminSoap (Reference.cs and UserAdminSoap.cs hold the
// service contract and client but not these types). Every SmarterStats reply carries the outcome
// fields Result, ResultCode and Message, as the ServerAdmin and SiteAdmin reply types under Proxies
// do; nothing in the product reads more of these replies.
namespace TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.UserAdmin
{
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.smartertools.com/smarterstats/UserAdmin.asmx")]
    public class GenericResult
    {
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public bool Result { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public int ResultCode { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string Message { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.smartertools.com/smarterstats/UserAdmin.asmx")]
    public class LoginResult
    {
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public bool Result { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public int ResultCode { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string Message { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.smartertools.com/smarterstats/UserAdmin.asmx")]
    public class UserInfoResult
    {
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public bool Result { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public int ResultCode { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string Message { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.smartertools.com/smarterstats/UserAdmin.asmx")]
    public class UserInfoResult2
    {
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public bool Result { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public int ResultCode { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string Message { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.smartertools.com/smarterstats/UserAdmin.asmx")]
    public class UserInfoResultArray
    {
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public bool Result { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public int ResultCode { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string Message { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.smartertools.com/smarterstats/UserAdmin.asmx")]
    public class UserInfoResultArray2
    {
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public bool Result { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public int ResultCode { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string Message { get; set; }
    }
}
