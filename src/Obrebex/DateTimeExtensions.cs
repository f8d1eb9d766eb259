using System;

namespace Obrebex
{
	/// <summary>
	/// Convenient extensions for DateTime.
	/// </summary>
	public static class DateTimeExtensions
	{
		/// <summary>
		/// Provides the time as a string free from characters which are dis-allowed in filenames.
		/// </summary>
		/// <param name="time"></param>
		/// <returns></returns>
		public static string ToFileString(this DateTime time)
		{
			// 24-hour clock so names stay distinct and sort in time order; colons are replaced by
			// dashes.
			return string.Format("{0:yyyy-MM-dd_HH-mm-ss}", time);
		}
	}
}
