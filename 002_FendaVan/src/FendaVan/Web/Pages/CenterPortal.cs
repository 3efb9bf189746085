/*
 * Static registry of centre parts. RegisterPart appends to a list, and the first read of
 * SortedParts builds a copy sorted by ascending Grade, which is cached for every later read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using FendaVan.WebPluginFramework.Controls;
using System.Threading;

namespace FendaVan.Web.Pages
{
	/// <summary>
	/// 调度中心的门户
	/// </summary>
	public static class CenterPortal
	{
		public static void RegisterPart(ICenterPart part)
		{
			mParts.Add(part);
		}

		static readonly List<ICenterPart> mParts = new List<ICenterPart>();

		static List<ICenterPart> mSortedParts;
		/// <summary>
		/// 排序后的适配器，按照Grade排序。
		/// </summary>
		internal static List<ICenterPart> SortedParts
		{
			get
			{
				// The cache is built only once, so parts registered after the first read never
				// appear. List.Sort gives no fixed order between parts with equal Grade.
				return LazyInitializer.EnsureInitialized(ref mSortedParts, () =>
				{
					List<ICenterPart> retVal = mParts.ToList();
					retVal.Sort(new CenterPartComparer());
					return retVal;
				});
			}
		}

		class CenterPartComparer : IComparer<ICenterPart>
		{
			#region IComparer<ICenterPart> Members

			public int Compare(ICenterPart x, ICenterPart y)
			{
				// Ascending order: a Grade of 1 sorts before a Grade of 5.
				return x.Grade.CompareTo(y.Grade);
			}
			#endregion
		}
	}
}
