using System;
using System.IO;
using TalleRex.Providers.Base.Core;
using TalleRex.Providers.Base.OS;

namespace TalleRex.Base.Core.Web
{
    /// <summary>
    /// What is known about a TalleRex server at one Url: its addresses per transport, versions, runtime,
    /// platform, bindings and keys. <see cref="ServerConnectionInfoWrapper"/> overrides the members to
    /// forward them to <see cref="Original"/>.
    /// </summary>
    public class ServerConnectionInfoInstance
    {
        /// <summary>Marker of a plain instance's record in <see cref="Save"/>; a wrapper writes 1.</summary>
        private const char RecordMarker = (char)0;

        public string Url { get; set; }

        /// <summary>The instance a wrapper forwards to; null on a plain instance.</summary>
        public ServerConnectionInfoInstance Original { get; set; }

        public virtual string HttpUrl { get; set; }
        public virtual string HttpsUrl { get; set; }
        public virtual string NetTcpUrl { get; set; }
        public virtual string NetPipeUrl { get; set; }
        public virtual SerializableVersion Version { get; set; }
        public virtual Bindings AvailableBindings { get; set; }
        public virtual string TraceRoute { get; set; }
        public virtual SerializableVersion HttpVersion { get; set; }
        public virtual SerializableVersion CLRVersion { get; set; }
        public virtual Runtimes CLR { get; set; }
        public virtual string CLRName { get; set; }
        /// <summary>Set when the details changed since they were last saved.</summary>
        public virtual bool Dirty { get; set; }
        public virtual string OSName { get; set; }
        public virtual Platforms Platform { get; set; }
        public virtual bool RequireEncryption { get; set; }
        public virtual string ServerName { get; set; }
        public virtual string PublicKey { get; set; }
        public virtual ServerTypes ServerType { get; set; }
        public virtual byte[] SymmetricIV { get; set; }
        public virtual byte[] SymmetricKey { get; set; }
        public virtual DateTime? SymmetricKeyExpires { get; set; }
        public virtual string SymmetricKeyHash { get; set; }
        public virtual bool ValidCertificate { get; set; }
        public virtual DateTime LastHashCheck { get; set; }
        public virtual string Hash { get; set; }

        /// <summary>
        /// Takes the address of <see cref="Url"/>'s transport (http, https, net.tcp, net.pipe) as that
        /// transport's address, and marks the details <see cref="Dirty"/> when that changed one.
        /// </summary>
        public virtual void UpdateNetInfo()
        {
            if (!Uri.TryCreate(Url, UriKind.Absolute, out var uri))
            {
                return;
            }

            string before = HttpUrl + HttpsUrl + NetTcpUrl + NetPipeUrl;
            switch (uri.Scheme)
            {
                case "http": HttpUrl = Url; break;
                case "https": HttpsUrl = Url; break;
                case "net.tcp": NetTcpUrl = Url; break;
                case "net.pipe": NetPipeUrl = Url; break;
            }
            Dirty |= before != HttpUrl + HttpsUrl + NetTcpUrl + NetPipeUrl;
        }

        /// <summary>
        /// Record layout is a marker char 0, then Url and the details in declaration order; a null
        /// string or array is written as a false flag, any other value after a true flag.
        /// </summary>
        public virtual void Save(BinaryWriter w)
        {
            w.Write(RecordMarker);
            WriteString(w, Url);
            WriteString(w, HttpUrl);
            WriteString(w, HttpsUrl);
            WriteString(w, NetTcpUrl);
            WriteString(w, NetPipeUrl);
            WriteString(w, Version?.ToString());
            w.Write((int)AvailableBindings);
            WriteString(w, TraceRoute);
            WriteString(w, HttpVersion?.ToString());
            WriteString(w, CLRVersion?.ToString());
            w.Write((int)CLR);
            WriteString(w, CLRName);
            WriteString(w, OSName);
            w.Write((int)Platform);
            w.Write(RequireEncryption);
            WriteString(w, ServerName);
            WriteString(w, PublicKey);
            w.Write((int)ServerType);
            WriteBytes(w, SymmetricIV);
            WriteBytes(w, SymmetricKey);
            w.Write(SymmetricKeyExpires.HasValue);
            if (SymmetricKeyExpires.HasValue) w.Write(SymmetricKeyExpires.Value.ToBinary());
            WriteString(w, SymmetricKeyHash);
            w.Write(ValidCertificate);
            w.Write(LastHashCheck.ToBinary());
            WriteString(w, Hash);
        }

        /// <summary>
        /// Reads a record written by <see cref="Save"/>. On any other marker, or -1 at end of stream,
        /// null is returned with the position unchanged. The record read is not <see cref="Dirty"/>.
        /// </summary>
        public virtual ServerConnectionInfoInstance Read(BinaryReader r)
        {
            if (r.PeekChar() != RecordMarker)
            {
                return null;
            }

            r.ReadChar();
            return new ServerConnectionInfoInstance
            {
                Url = ReadString(r),
                HttpUrl = ReadString(r),
                HttpsUrl = ReadString(r),
                NetTcpUrl = ReadString(r),
                NetPipeUrl = ReadString(r),
                Version = ReadVersion(r),
                AvailableBindings = (Bindings)r.ReadInt32(),
                TraceRoute = ReadString(r),
                HttpVersion = ReadVersion(r),
                CLRVersion = ReadVersion(r),
                CLR = (Runtimes)r.ReadInt32(),
                CLRName = ReadString(r),
                OSName = ReadString(r),
                Platform = (Platforms)r.ReadInt32(),
                RequireEncryption = r.ReadBoolean(),
                ServerName = ReadString(r),
                PublicKey = ReadString(r),
                ServerType = (ServerTypes)r.ReadInt32(),
                SymmetricIV = ReadBytes(r),
                SymmetricKey = ReadBytes(r),
                SymmetricKeyExpires = r.ReadBoolean() ? DateTime.FromBinary(r.ReadInt64()) : null,
                SymmetricKeyHash = ReadString(r),
                ValidCertificate = r.ReadBoolean(),
                LastHashCheck = DateTime.FromBinary(r.ReadInt64()),
                Hash = ReadString(r)
            };
        }

        private static void WriteString(BinaryWriter w, string value)
        {
            w.Write(value != null);
            if (value != null) w.Write(value);
        }

        private static void WriteBytes(BinaryWriter w, byte[] value)
        {
            w.Write(value != null);
            if (value != null)
            {
                w.Write(value.Length);
                w.Write(value);
            }
        }

        private static string ReadString(BinaryReader r) => r.ReadBoolean() ? r.ReadString() : null;

        private static byte[] ReadBytes(BinaryReader r) => r.ReadBoolean() ? r.ReadBytes(r.ReadInt32()) : null;

        private static SerializableVersion ReadVersion(BinaryReader r) => ReadString(r) is string version ? System.Version.Parse(version) : null;
    }
}
