using System;

namespace TalleRex.Base.BaseProxy.Base.Models
{
    /// <summary>
    /// A server refused the password it is configured with (401 for a call to a known server).
    /// The password is not put into the message.
    /// </summary>
    public class InvalidServerPasswordException : Exception
    {
        public InvalidServerPasswordException(int serverId, string serverUrl, string password)
            : base($"The password of server {serverId} ({serverUrl}) was refused.")
        {
            ServerId = serverId;
            ServerUrl = serverUrl;
        }

        public int ServerId { get; }

        public string ServerUrl { get; }
    }
}
