using System;

namespace Quatezo.DownloadManager
{
	/// <summary>
	/// Thresholds are powers of 1024 (1024, 1048576, 1073741824), so KB, MB and GB here are binary
	/// units. GB is the top unit; larger values keep growing in GB.
	/// </summary>
	public static class ByteCountRenderer
	{
		/// <summary>
		/// Преобразует целое число в строку с указанием идентификатором (KB, MB и так далее)
		/// </summary>
		/// <param name="size">размер в байтах</param>
		/// <returns></returns>
		public static string RenderSize(Int64 size)
		{
			// Negative sizes fall into this branch. Rounding can show 1024 KB, e.g. 1048575 bytes
			// renders as "1024 KB".
			if (size < 1024)
				return string.Format("{0:0} B", size);
			else if (size < 1048576)
				return string.Format("{0:0} KB", size / 1024.0);
			else if (size < 1073741824)
				return string.Format("{0:0.0} MB", size / 1024.0 / 1024.0);
			else
				return string.Format("{0:0.00} GB", size / 1024.0 / 1024.0 / 1024.0);
		}

		/// <summary>
		/// Преобразует число в строку в единицах измерений скорости
		/// </summary>
		/// <param name="rate">число в байтах в секунду</param>
		/// <returns></returns>
		public static string RenderRate(double rate)
		{
			// NaN fails every comparison and lands in the GB branch.
			if (rate < 1024)
				return string.Format("{0:0} B/sec", rate);
			else if (rate < 1048576)
				return string.Format("{0:0} KB/sec", rate / 1024.0);
			else if (rate < 1073741824)
				return string.Format("{0:0.0} MB/sec", rate / 1024.0 / 1024.0);
			else
				return string.Format("{0:0.00} GB/sec", rate / 1024.0 / 1024.0 / 1024.0);
		}
	} // class
} // namespace
