using System;
using System.Collections.Generic;
using System.Data;
using IXVEVO.PC.Web.UI.UserSite;

namespace IXVEVO.PC.Trending.Presentation
{
	public static partial class TrendingExtensions
	{
		/// <summary>One column per public property of the items, one row per item.</summary>
		public static DataTable GetDataTableFromIList<T>(this DataHelper helper, IList<T> items)
		{
			return helper.GetDataTableFromCollection(items);
		}
	}
}
