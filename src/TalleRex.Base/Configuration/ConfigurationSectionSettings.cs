/*
 * Declares configuration elements for the probing folders of each runtime and for security
 * options. Each property reads and writes through the element's string indexer, using the same
 * name as its ConfigurationProperty attribute. When an attribute is absent, the configuration
 * system returns the declared DefaultValue. The ?? fallbacks in the getters therefore apply only
 * when the stored value is null.
 */
using System;
using System.Configuration;
using TalleRex.Base.Extensions;

namespace TalleRex.Base.Configuration
{
    public class ProbingElement : ConfigurationElement
    {
        /// <summary>
        /// Holds a folder path for each runtime; the getter turns a null or non-string stored value
        /// into an empty string.
        /// </summary>
        [ConfigurationProperty("NetFX", IsRequired = false, DefaultValue = @"bin\NetFX")]
        public string NetFX
        {
            get
            {
                return this["NetFX"] as string ?? "";
            }
            set
            {
                this["NetFX"] = value;
            }
        }

        [ConfigurationProperty("Mono", IsRequired = false, DefaultValue = @"bin\Mono")]
        public string Mono
        {
            get
            {
                return this["Mono"] as string ?? "";
            }
            set
            {
                this["Mono"] = value;
            }
        }
    }
    public class SecurityElement : ConfigurationElement
    {

        /// <summary>
        /// Each boolean getter casts the stored object to bool?, so a null reads as true while a
        /// declared default of false still comes back as false.
        /// </summary>
        [ConfigurationProperty("RequireSSL", IsRequired = false, DefaultValue = false)]
        public bool RequireSSL
        {
            get { return (bool?)this["RequireSSL"] ?? true; }
            set { this["RequireSSL"] = value; }
        }

        [ConfigurationProperty("RequireSSLOnLAN", IsRequired = false, DefaultValue = false)]
        public bool RequireSSLOnLAN
        {
            get { return (bool?)this["RequireSSLOnLAN"] ?? true; }
            set { this["RequireSSLOnLAN"] = value; }
        }

        [ConfigurationProperty("UpdateRequiresSSL", IsRequired = false, DefaultValue = true)]
        public bool UpdateRequiresSSL
        {
            get { return (bool?)this["UpdateRequiresSSL"] ?? true; }
            set { this["UpdateRequiresSSL"] = value; }
        }

        [ConfigurationProperty("RequireEncryption", IsRequired = false, DefaultValue = false)]
        public bool RequireEncryption
        {
            get { return (bool?)this["RequireEncryption"] ?? true; }
            set { this["RequireEncryption"] = value; }
        }

        [ConfigurationProperty("RequireEncryptionOnLAN", IsRequired = false, DefaultValue = false)]
        public bool RequireEncryptionOnLAN
        {
            get { return (bool?)this["RequireEncryptionOnLAN"] ?? true; }
            set { this["RequireEncryptionOnLAN"] = value; }
        }
        
        /// <summary>
        /// Not backed by configuration: it always returns true and has no setter.
        /// </summary>
        public bool RequireAuthorization { get => true; }

        [ConfigurationProperty("HttpsCertificate", IsRequired = false, DefaultValue = null)]
        public string HttpsCertificate
        {
            get
            {
                // Returns an empty string when no certificate is set, which
                // Services.HasHttpsCertificate and HasTcpCertificate treat as no certificate, and
                // that disables the matching bindings.
                return this["HttpsCertificate"] as string ?? "";
            }
            set
            {
                this["HttpsCertificate"] = value;
            }
        }
        [ConfigurationProperty("TcpCertificate", IsRequired = false, DefaultValue = null)]
        public string TcpCertificate
        {
            get
            {
                return this["TcpCertificate"] as string ?? "";
            }
            set
            {
                this["TcpCertificate"] = value;
            }
        }
        [ConfigurationProperty("AllowUnsafeCertificates", IsRequired = false, DefaultValue = true)]
        public bool AllowUnsafeCertificates
        {
            get { return (bool?)this["AllowUnsafeCertificates"] ?? true; }
            set { this["AllowUnsafeCertificates"] = value; }
        }
            
        [ConfigurationProperty("EncryptionEnabled", DefaultValue = true, IsRequired = false)]
        public bool EncryptionEnabled
        {
            get { return (bool?)this["EncryptionEnabled"] ?? true; }
            set { this["EncryptionEnabled"] = value; }
        }

        [ConfigurationProperty("CryptoKey", DefaultValue = "1234567890", IsRequired = false)]
        public string CryptoKey
        {
            // Stored and returned as a plain string, with the getter falling back to the same
            // literal as the declared default when the value is null.
            get { return (string)this["CryptoKey"] ?? "1234567890"; }
            set { this["CryptoKey"] = value; }
        }

        [ConfigurationProperty("AltCryptoKey", DefaultValue = "CryptoKey", IsRequired = false)]
        public string AltCryptoKey
        {
            get { return (string)this["AltCryptoKey"] ?? "CrpytoKey"; }
            set { this["AltCryptoKey"] = value; }
        }

        [ConfigurationProperty("Password", IsRequired = false, DefaultValue = "")]
        public string Password
        {
            // Has no fallback, so a stored null comes back as null, while an absent attribute
            // yields the declared empty default.
            get { return (string)this["Password"]; }
            set { this["Password"] = value; }
        }
        [ConfigurationProperty("DefaultSessionTimeout", IsRequired = false, DefaultValue = null)]
        public TimeSpan DefaultSessionTimeout
        {
            // With a null default, an unset timeout reaches the fallback and becomes 30.Minutes();
            // a configured value is cast from the stored object.
            get { return (TimeSpan?)this["DefaultSessionTimeout"] ?? 30.Minutes(); }
            set { this["DefaultSessionTimeout"] = value; }
        }
    }
}
