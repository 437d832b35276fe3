/*
 * Presents an existing server connection record under a second URL. Every connection property and
 * UpdateNetInfo pass straight through to the wrapped Original, so reads and writes act on the
 * shared underlying record, while Url belongs to the wrapper alone. Save and Read form a matched
 * binary format: a marker character, then the original's URL, then the wrapper's URL. Read
 * rebuilds the wrapped record by looking up the original URL through ServerConnectionInfos.Of.
 */
using System;
using System.IO;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.Core;
using TalleRex.Providers.Base.OS;

namespace TalleRex.Base.Core.Web
{
    public class ServerConnectionInfoWrapper : ServerConnectionInfoInstance
    {
        /// <summary>
        /// Leaves Original unset, so any delegated member throws NullReferenceException until
        /// Original is assigned.
        /// </summary>
        public ServerConnectionInfoWrapper()
        {
        }

        public ServerConnectionInfoWrapper(ServerConnectionInfoInstance info, string url) : this()
        {
            Original = info;
            Url = url;
        }

        /// <summary>
        /// Setters write through to Original, so two wrappers around the same record see each
        /// other's changes.
        /// </summary>
        public override string HttpUrl { get => Original.HttpUrl; set => Original.HttpUrl = value; }
        public override string HttpsUrl { get => Original.HttpsUrl; set => Original.HttpsUrl = value; }
        public override string NetTcpUrl { get => Original.NetTcpUrl; set => Original.NetTcpUrl = value; }
        public override string NetPipeUrl { get => Original.NetPipeUrl; set => Original.NetPipeUrl = value; }
        public override SerializableVersion Version { get => Original.Version; set => Original.Version = value; }
        public override Bindings AvailableBindings { get => Original.AvailableBindings; set => Original.AvailableBindings = value; }
        public override string TraceRoute { get => Original.TraceRoute; set => Original.TraceRoute = value; }
        public override SerializableVersion HttpVersion { get => Original.HttpVersion; set => Original.HttpVersion = value; }
        public override SerializableVersion CLRVersion { get => Original.CLRVersion; set => Original.CLRVersion = value; }
        public override Runtimes CLR { get => Original.CLR; set => Original.CLR = value; }
        public override string CLRName { get => Original.CLRName; set => Original.CLRName = value; }
        public override bool Dirty { get => Original.Dirty; set => Original.Dirty = value; }
        public override string OSName { get => Original.OSName; set => Original.OSName = value; }
        public override Platforms Platform { get => Original.Platform; set => Original.Platform = value; }
        public override bool RequireEncryption { get => Original.RequireEncryption; set => Original.RequireEncryption = value; }
        public override string ServerName { get => Original.ServerName; set => Original.ServerName = value; }
        public override string PublicKey { get => Original.PublicKey; set => Original.PublicKey = value; }
        public override ServerTypes ServerType { get => Original.ServerType; set => Original.ServerType = value; }
        public override byte[] SymmetricIV { get => Original.SymmetricIV; set => Original.SymmetricIV = value; }
        public override byte[] SymmetricKey { get => Original.SymmetricKey; set => Original.SymmetricKey = value; }
        public override DateTime? SymmetricKeyExpires { get => Original.SymmetricKeyExpires; set => Original.SymmetricKeyExpires = value; }
        public override string SymmetricKeyHash { get => Original.SymmetricKeyHash; set => Original.SymmetricKeyHash = value; }
        public override bool ValidCertificate { get => Original.ValidCertificate; set => Original.ValidCertificate = value; }
        public override DateTime LastHashCheck { get => Original.LastHashCheck; set => Original.LastHashCheck = value; }
        public override string Hash { get => Original.Hash; set => Original.Hash = value; }

        public override void UpdateNetInfo()
        {
            Original.UpdateNetInfo();
        }

        public override void Save(BinaryWriter w)
        {
            // The marker character 1 is what Read checks first, and Read expects the three writes
            // in exactly this order.
            w.Write((char)1);

            // BinaryWriter writes each string with a length prefix, which is what ReadString
            // expects when reading it back.
            w.Write(Original.Url);
            w.Write(Url);
        }

        public override ServerConnectionInfoInstance Read(BinaryReader r)
        {
            // Peeking leaves the stream position untouched when the marker is missing, so the
            // caller can pass the same position to another reader after this returns null.
            if (r.PeekChar() != 1)
            {
                return null;
            }

            r.ReadChar();

            var originalUrl = r.ReadString();
            var url = r.ReadString();

            // Builds a new wrapper instead of filling this instance, and the second string read
            // becomes the new wrapper's own Url.
            return new ServerConnectionInfoWrapper(ServerConnectionInfos.Of(originalUrl), url);
        }

    }
}
