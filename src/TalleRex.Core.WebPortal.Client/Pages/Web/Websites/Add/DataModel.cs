using System.ComponentModel.DataAnnotations;
using TalleRex.Core.WebPortal.Dto.Domain;

namespace TalleRex.Core.WebPortal.Client.Pages.Web.Websites.Add
{
    /// <summary>
    /// Pairs a displayable DNS record with a global flag; the record is never null on construction,
    /// so callers can bind to its fields directly.
    /// </summary>
    public class DnsRecordWrapper
    {
        /// <summary>
        /// Initialized to a new instance so an empty form row has a record to bind to.
        /// </summary>
        public DnsRecordUi DnsRecord { get; set; } = new DnsRecordUi();

        /// <summary>
        /// Indica si es un registro global
        /// </summary>
        public bool IsGlobal { get; set; }
    }

    /// <summary>
    /// RecordType is nullable so a new record can start with no type chosen; the integer fields
    /// default to zero when left unset.
    /// </summary>
    public class DnsRecordDto
    {
        /// <summary>
        /// Tipo del registro DNS.
        /// </summary>
        public DnsRecordType? RecordType { get; set; }
        
        /// <summary>
        /// Normalmente usado para representar el Host del registro (Ej: www, @, mail).
        /// </summary>
        /// <example>www</example>
        public string RecordName { get; set; }

        /// <summary>
        /// El valor del registro (Ej: IP, URL, texto).
        /// </summary>
        /// <example>appname.example.com</example>
        public string RecordData { get; set; }
        /// <summary>
        /// Identificador de la direccion ip.
        /// </summary>
        public int IpAddressId { get; set; }


        /// <summary>
        /// Valor de prioridad para el funcionamiento de MX Opcional.
        /// </summary>
        public int MxPriority { get; set; }

        /// <summary>
        /// Prioridad para el funcionamiento de SRV.
        /// </summary>
        public int SrvPriority { get; set; }
        /// <summary>
        /// Peso para el funcionamiento de SRV.
        /// </summary>
        public int SrvWeight { get; set; }

        /// <summary>
        /// Puerto para el funcionamiento de SRV.
        /// </summary>
        public int SrvPort { get; set; }
    }
}
