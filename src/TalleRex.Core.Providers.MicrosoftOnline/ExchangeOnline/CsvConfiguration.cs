// ReSharper disable UnusedParameter.Local
// ReSharper disable ClassNeverInstantiated.Global

using System.Globalization;
using CsvHelper;
using CsvHelper.Configuration;
using CsvHelper.TypeConversion;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;

namespace TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline
{
    /// <summary>
    ///     Represents a special type converter that safely handles the
    ///     conversion of signed integer values from a text stream.
    /// </summary>
    /// <remarks>
    ///     This type extends the capabilities of the standard signed
    ///     integer converter by gracefully handling missing or empty values.
    ///     If a source string is found to be empty or consists of only
    ///     whitespace, the conversion mechanism will resolve the empty slot
    ///     to a default value of zero instead of raising a failure.
    /// </remarks>
    public sealed class SafeInt64Converter : Int64Converter
    {
        /// <summary>
        ///     Converts a string into a 64-bit signed integer.
        /// </summary>
        /// <param name="text">
        ///     The text data to convert into a 64-bit integer.
        /// </param>
        /// <param name="row">
        ///     The active row containing the field currently being
        ///     processed by the CSV reader.
        /// </param>
        /// <param name="memberMapData">
        ///     The structural mapping descriptor defining association
        ///     properties for the involved table member.
        /// </param>
        /// <returns>
        ///     A result object containing the 64-bit integer representing
        ///     the text input . If the input text is empty, whitespace, or
        ///     structurally invalid, the property returns the numeric
        ///     value 0L.
        /// </returns>
        public override object ConvertFromString(string text, IReaderRow row, MemberMapData memberMapData)
        {
            // A blank cell yields the same 0 as the fallback below; this check only skips the
            // parse.
            if (string.IsNullOrWhiteSpace(text))
            {
                return 0L;
            }

            // Overflowing or malformed text also reads as 0 rather than failing the row. With the
            // current culture and integer style, "99999999999999999999" and "1,024" both give 0,
            // so a mailbox can report zero without any error.
            return long.TryParse(text, out var result) ? result : 0L;
        }
    }

    /// <summary>
    ///     Represents a custom type converter that safely handles the
    ///     transformation of string values into standard boolean results.
    /// </summary>
    /// <remarks>
    ///     This type enhances the behavior of a standard CSV boolean
    ///     converter by providing a forgiving parsing logic. Instead of
    ///     throwing an exception when encountering an empty or nullable
    ///     entry, this implementation intercepts missing data and
    ///     safely resolves it to a <see langword="false" /> boolean value.
    /// </remarks>
    public sealed class SafeBooleanConverter : CsvHelper.TypeConversion.BooleanConverter
    {
        /// <summary>
        ///     Converts a string into a standard boolean value.
        /// </summary>
        /// <param name="text">
        ///     The text data to convert into a boolean value.
        /// </param>
        /// <param name="row">
        ///     The active row containing the field currently being
        ///     processed by the CSV reader.
        /// </param>
        /// <param name="memberMapData">
        ///     The structural mapping descriptor defining association
        ///     properties for the involved table member.
        /// </param>
        /// <returns>
        ///     A result object containing the boolean value
        ///     representing the text input . If the input text is
        ///     empty, whitespace, or structurally invalid, the property
        ///     returns the boolean value <see langword="false" />.
        /// </returns>
        public override object ConvertFromString(string text, IReaderRow row, MemberMapData memberMapData)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return false;
            }

            // bool.TryParse accepts only "True" or "False" in any case, with surrounding
            // whitespace. Values such as "Yes", "No" or "1" therefore all read as false.
            return bool.TryParse(text, out var result) ? result : false;
        }
    }

    /// <summary>
    /// Maps mailbox usage report columns onto MailboxUsageDetail. Counts and flags go through the
    /// safe converters so blank cells become 0 or false. Dates use CsvHelper's default conversion
    /// for their member type.
    /// </summary>
    public sealed class MailboxUsageDetailCsvMap : ClassMap<MailboxUsageDetail>
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="MailboxUsageDetailCsvMap" /> class.
        /// </summary>
        public MailboxUsageDetailCsvMap()
        {
            // AutoMap must run first so the explicit Map calls below replace its entries for those
            // members. Members not named below keep their property names as headers.
            AutoMap(CultureInfo.InvariantCulture);
            Map(m => m.UserPrincipalName).Name("User Principal Name");
            Map(m => m.DisplayName).Name("Display Name");
            Map(m => m.IsDeleted).Name("Is Deleted").TypeConverter<SafeBooleanConverter>();
            Map(m => m.DeletedDate).Name("Deleted Date");
            Map(m => m.CreatedDate).Name("Created Date");
            Map(m => m.LastActivityDate).Name("Last Activity Date");
            Map(m => m.ItemCount).Name("Item Count").TypeConverter<SafeInt64Converter>();

            // Header names must match the report columns exactly, including the "(Byte)" suffix,
            // or the member will not bind to its column.
            Map(m => m.StorageUsedInBytes).Name("Storage Used (Byte)").TypeConverter<SafeInt64Converter>();
            Map(m => m.DeletedItemCount).Name("Deleted Item Count").TypeConverter<SafeInt64Converter>();
            Map(m => m.DeletedItemSizeInByte).Name("Deleted Item Size (Byte)").TypeConverter<SafeInt64Converter>();
            Map(m => m.HasArchive).Name("Has Archive").TypeConverter<SafeBooleanConverter>();
        }
    }
}
