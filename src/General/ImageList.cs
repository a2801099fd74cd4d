/*
 * Maps image keys to SVG paths under /loadtest/Images/SVG. UIConstants holds the path prefixes and
 * the key strings. ImageList joins them into a lookup table once, when the type is first used, and
 * returns an empty string for any key it does not know.
 */
using System.Collections.Generic;

namespace IXVEVO.PC.Web.UI.UserSite.General
{
	public static class UIConstants
	{
		/// <summary>
		/// These fields are not readonly. ImageList reads them only once, when its static
		/// constructor runs, so changing them later has no effect on paths it has already stored.
		/// </summary>
		public static string SVGImagesPath = "/loadtest/Images/SVG/Default/";
		public static string SVGDisabledImagesPath = "/loadtest/Images/SVG/Disabled/";
		public static string SVGSelectedImagesPath = "/loadtest/Images/SVG/Selected/";
		public static string ImagesPath = "/loadtest/Images/";

		/// <summary>
		/// Each value here is a lookup key for ImageList, not a file name.
		/// </summary>
		public static class Images
		{
			public static string Delete = "DELETE_IMAGE";
			public static string DeleteDisabled = "DELETE_IMAGE_DIS";
			public static string Split = "SPLIT_IMAGE";
			public static string SplitDisabled = "SPLIT_IMAGE_DIS";
			public static string Info = "INFO_IMAGE";
			public static string HideInfo = "HIDE_INFO_IMAGE";
			public static string SimpleWorkloadByLT = "SIMPLE_WORKLOAD_BY_LT_IMAGE";
			public static string SimpleWorkloadByGroup = "SIMPLE_WORKLOAD_BY_GROUP_IMAGE";
			public static string RealWorkloadByLT = "REAL_WORKLOAD_BY_LT_IMAGE";
			public static string RealWorkloadByGroup = "REAL_WORKLOAD_BY_GROUP_IMAGE";
		}

	}

	public static class ImageList
	{
		#region Privates

		private static readonly Dictionary<string, string> _list;

		#endregion

		#region Ctor

		static ImageList()
		{
			// Each key must appear only once, because duplicate keys in a collection initializer
			// make Add throw and would fail type initialization. Example: Delete maps to
			// "/loadtest/Images/SVG/Default/default_delete.svg".
			_list = new Dictionary<string, string>()
			{
				{ UIConstants.Images.Delete, UIConstants.SVGImagesPath + @"default_delete.svg" },
				{ UIConstants.Images.DeleteDisabled, UIConstants.SVGDisabledImagesPath + @"disabled_delete.svg" },
				{ UIConstants.Images.Split, UIConstants.SVGImagesPath + @"default_splite.svg" },
				{ UIConstants.Images.SplitDisabled, UIConstants.SVGDisabledImagesPath + @"disabled_splite.svg" },
				{ UIConstants.Images.Info, UIConstants.SVGImagesPath + @"default_info.svg" },
				{ UIConstants.Images.HideInfo, UIConstants.SVGImagesPath + @"default_info-hide.svg" },
				{ UIConstants.Images.SimpleWorkloadByLT, UIConstants.SVGImagesPath + @"sched_simple_by_loadtest.svg" },
				{ UIConstants.Images.SimpleWorkloadByGroup, UIConstants.SVGImagesPath + @"sched_simple_by_group.svg" },
				{ UIConstants.Images.RealWorkloadByLT, UIConstants.SVGImagesPath + @"sched_complex_by_loadtest.svg" },
				{ UIConstants.Images.RealWorkloadByGroup, UIConstants.SVGImagesPath + @"sched_complex_by_group.svg" },
			};
		}

		#endregion

		#region Public methods

		/// <summary>
		/// An unknown key gives string.Empty rather than an exception. A null key throws
		/// ArgumentNullException from the dictionary's ContainsKey.
		/// </summary>
		public static string GetImagePath(string imageKey)
		{
			string imagePath = string.Empty;

			if (_list.ContainsKey(imageKey))
			{
				imagePath = _list[imageKey];
			}

			return imagePath;
		}

		#endregion
	}

}
