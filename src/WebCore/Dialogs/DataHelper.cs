using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;

namespace IXVEVO.PC.Web.UI.UserSite
{
	/// <summary>Turns the presenters' item lists into tables for the grids.</summary>
	public class DataHelper
	{
		/// <summary>One column per public property of T (and of the interfaces T extends), one row per item; nulls become DBNull.</summary>
		public DataTable GetDataTableFromCollection<T>(IEnumerable<T> collection)
		{
			var properties = typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance)
				.Concat(typeof(T).IsInterface ? typeof(T).GetInterfaces().SelectMany(i => i.GetProperties()) : new PropertyInfo[0])
				.Where(p => p.CanRead && p.GetIndexParameters().Length == 0)
				.GroupBy(p => p.Name).Select(g => g.First()).ToList();
			var table = new DataTable(typeof(T).Name);
			foreach (var property in properties)
				table.Columns.Add(property.Name, Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType);
			if (collection != null)
				foreach (var item in collection)
					table.Rows.Add(properties.Select(p => p.GetValue(item, null) ?? DBNull.Value).ToArray());
			return table;
		}

		/// <summary>As GetDataTableFromCollection, for the items of an array (its element type's properties).</summary>
		public DataTable GetDataTableFromIList(Array items)
		{
			var method = typeof(DataHelper).GetMethod("GetDataTableFromCollection").MakeGenericMethod(items.GetType().GetElementType());
			return (DataTable)method.Invoke(this, new object[] { items });
		}
	}
}
