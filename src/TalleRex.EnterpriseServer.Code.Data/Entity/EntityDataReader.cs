/*
 * Presents any sequence of objects as a forward-only IDataReader. Its columns are T's public
 * instance properties that lack NotMapped, in reflection order. Read advances the wrapped
 * enumerator, and each getter reads a property of the current object by ordinal or by name through
 * the nested FieldCollection. The sequence is enumerated lazily, so a database query behind it
 * runs as rows are read. Close and NextResult swap in an empty sequence, and the schema table
 * comes from EntityToDataExtensions rather than from the data.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Data;

namespace TalleRex.EnterpriseServer.Code.Data.Entity;
public class EntityDataReader<T> : IDataReader
{
    private IEnumerator<T> Enumerator;
    private readonly int position;
    /// <summary>
    /// Built once per reader from T's properties; column ordinals are this collection's indexes.
    /// </summary>
    private readonly FieldCollection Fields = new();
    private IEnumerable<T> Query;

    public EntityDataReader(IEnumerable<T> query)
    {
        Query = query;
        Enumerator = query.GetEnumerator();
    }

    private T Current { get => Enumerator.Current; }

    public object this[string name]
    {
        get
        {
            // When the current item is null, every field reads as DBNull.
            if ((object)Current == null)
                return DBNull.Value;
            // A null property value also becomes DBNull, so the indexers never return null.
            return Fields[name, Current] is { } v ? v : DBNull.Value;
        }
    }

    public object this[int i]
    {
        get
        {
            if ((object)Current == null)
                return DBNull.Value;
            return Fields[i, Current] is { } v ? v : DBNull.Value;
        }
    }

    public int Depth => 0;

    public int FieldCount => Fields.Count;

    public bool IsClosed { get; private set; }

    public int RecordsAffected
    {
        get
        {
            var array = Query.ToArray();
            var count = position + array.Length;
            Query = array;
            Enumerator = array.OfType<T>().GetEnumerator();
            return count;
        }
    }

    public void Close()
    {
        IsClosed = true;
        Query = Array.Empty<T>();
    }

    public void Dispose()
    {
        Close();
    }

    public bool GetBoolean(int i)
    {
        return (bool)(this[i] ?? false);
    }

    public byte GetByte(int i)
    {
        return (byte)(this[i] ?? (byte)0);
    }

    /// <summary>
    /// A null buffer gives the field's length; otherwise as many bytes as the field holds from
    /// fieldOffset, at most length, are copied and their count returned.
    /// </summary>
    public long GetBytes(int i, long fieldOffset, byte[]? buffer, int bufferoffset, int length)
    {
        var v = this[i] as byte[];
        if (v is null || buffer is null)
            return v?.Length ?? 0;
        // For example, reading a 10-byte field from offset 8 with length 4 copies min(4, 2) = 2
        // bytes; from offset 10 nothing is left, so 0 bytes are copied.
        length = (int)Math.Max(0, Math.Min(length, v.Length - fieldOffset));
        Array.Copy(v, fieldOffset, buffer, bufferoffset, length);
        return length;
    }

    public char GetChar(int i)
    {
        return (char)(this[i] ?? '\0');
    }

    public long GetChars
       (int i, long fieldoffset, char[]? buffer, int bufferoffset, int length)
    {
        // A null field or buffer returns the string's length, or 0 for a null field, as in
        // GetBytes.
        var source = this[i] as string;
        if (source is null || buffer is null)
            return source?.Length ?? 0;

        // The same bounds as GetBytes, then a copy char by char; for example "abcdef" read from
        // offset 4 with length 10 copies "ef" and returns 2.
        length = (int)Math.Max(0, Math.Min(length, source.Length - fieldoffset));
        var count = length;
        while (count-- > 0)
            buffer[bufferoffset++] = source[(int)fieldoffset++];

        return length;
    }

    public IDataReader GetData(int i)
    {
        if (i > position) Query = Query.Skip(i - position);

        return this;
    }

    public string GetDataTypeName(int i)
    {
        return Fields[i].PropertyType.Name;
    }

    public DateTime GetDateTime(int i)
    {
        return (DateTime)this[i];
    }

    public decimal GetDecimal(int i)
    {
        return (decimal)this[i];
    }

    public double GetDouble(int i)
    {
        return (double)this[i];
    }

    public Type GetFieldType(int i)
    {
        return Fields[i].PropertyType;
    }

    public float GetFloat(int i)
    {
        return (float)this[i];
    }

    public Guid GetGuid(int i)
    {
        return (Guid)this[i];
    }

    public short GetInt16(int i)
    {
        return (short)this[i];
    }

    public int GetInt32(int i)
    {
        return (int)this[i];
    }

    public long GetInt64(int i)
    {
        return (long)this[i];
    }

    public string GetName(int i)
    {
        return Fields[i].Name;
    }

    public int GetOrdinal(string name)
    {
        return Fields.OrdinalIndexOf(name);
    }

    /// <summary>
    /// One row per field, as the reader of an empty table with T's columns describes them; the
    /// query is not read.
    /// </summary>
    public DataTable GetSchemaTable()
    {
        return EntityToDataExtensions.DataTable<T>().CreateDataReader().GetSchemaTable();
    }

    public string GetString(int i)
    {
        // A null field arrives as DBNull, which is not a string, so it yields an empty string.
        return (this[i] as string) ?? string.Empty;
    }

    public object GetValue(int i)
    {
        return this[i] ?? DBNull.Value;
    }

    public int GetValues(object[] values)
    {
        var current = Current;
        // Unlike the indexers, this reads raw property values, so a null property comes through as
        // null, not DBNull.
        object[] v = Fields.Select(field => field.GetValue(current)).ToArray();
        // Copies only as many values as fit and returns the full field count; with 5 fields and a
        // 3-slot array it copies 3 and returns 5.
        Array.Copy(v, values, Math.Min(v.Length, values.Length));
        return v.Length;
    }

    public bool IsDBNull(int i)
    {
        return this[i] is null or DBNull;
    }

    public bool NextResult()
    {
        // There is only one result set, so moving on empties the reader and reports no further
        // result.
        Query = Array.Empty<T>();
        Enumerator = Query.OfType<T>().GetEnumerator();
        return false;
    }

    public bool Read()
    {
        return Enumerator.MoveNext();
    }

    /// <summary>
    /// Keys properties by their exact name; KeyedCollection rejects duplicate keys, so two
    /// properties with the same name make the constructor throw.
    /// </summary>
    private class FieldCollection : KeyedCollection<string, PropertyInfo>
    {
        public FieldCollection()
        {
            foreach (var p in EntityToDataExtensions.GetProperties(typeof(T)))
                Add(p);
        }

        public object this[int i, object obj] => this[i].GetValue(obj) ?? DBNull.Value;

        public object this[string name, object obj] => base[name].GetValue(obj) ?? DBNull.Value;

        protected override string GetKeyForItem(PropertyInfo item)
        {
            return item.Name;
        }

        /// <summary>
        /// Tries an exact, case-sensitive match first, then the first property whose name matches
        /// ignoring case, and otherwise throws IndexOutOfRangeException; for example "id" on a type
        /// whose only such property is Id gives Id's ordinal.
        /// </summary>
        public int OrdinalIndexOf(string name)
        {
            if (Contains(name))
            {
                return IndexOf(base[name]);
            }
            else if (this.FirstOrDefault(item => string.Compare(item.Name, name, true) == 0)
                          is PropertyInfo p)
            {
                return IndexOf(p);
            }

            throw new IndexOutOfRangeException(name + " is not a field of the DataReader.");
        } 
    }
}
