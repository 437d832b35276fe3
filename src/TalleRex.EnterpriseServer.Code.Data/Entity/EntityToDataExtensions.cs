/*
 * Turns objects into ADO.NET data by reflection. A DataTable gets one column per public instance
 * property not marked NotMapped, and a DataRow is filled from an object's properties by name.
 * Sequences become either a filled DataTable or a streaming EntityDataReader.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data;
using System.Linq;
using System.Reflection;

namespace TalleRex.EnterpriseServer.Code.Data.Entity
{
    public static class EntityToDataExtensions
    {
        public static IEnumerable<PropertyInfo> GetProperties(Type type)
        {
            return type.GetProperties(BindingFlags.Instance | BindingFlags.Public)
                .Where(p => p.GetCustomAttribute(typeof(NotMappedAttribute), true) == null);
        }

        public static DataTable Load(this DataTable table, Type type)
        {
            // Rows and columns are both cleared, so reloading a table replaces its whole shape.
            table.Clear();
            table.Columns.Clear();

            foreach (var p in GetProperties(type))
            {
                // DataColumn does not accept Nullable<T> types, so an int? property becomes an int
                // column and its nulls are stored as DBNull.
                table.Columns.Add(p.Name, Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType);
            }

            return table;
        }

        public static DataRow Load(this DataRow row, object obj)
        {
            // Properties come from the object's runtime type, so a property with no matching
            // column makes the DataRow indexer throw.
            foreach (var p in GetProperties(obj.GetType()))
            {
                row[p.Name] = p.GetValue(obj) ?? DBNull.Value;
            }

            return row;
        }

        public static DataTable DataTable(Type type)
        {
            return Load(new DataTable(), type);
        }

        public static DataTable DataTable<T>()
        {
            return DataTable(typeof(T));
        }

        public static DataRow NewRow(this DataTable table, object obj)
        {
            return Load(table.NewRow(), obj);
        }

        public static IDataReader ToDataReader<T>(this IEnumerable<T> query)
        {
            return new EntityDataReader<T>(query);
        }

        public static DataTable ToDataTable<T>(this IEnumerable<T> query)
        {
            DataTable table = DataTable<T>();

            foreach (var item in query)
            {
                // Null items are skipped, so the table can have fewer rows than the sequence.
                if (item != null)
                    table.Rows.Add(table.NewRow(item));
            }

            return table;
        }
    }
}
