/*
 * Shared, process-wide menu open and close times and a flag that stops open menus auto-closing.
 */
using System;

namespace FenleVio.CoreDataTypes
{
	public class MenuSafety
	{
		public static DateTime LastMenuClosed = new DateTime(2000, 1, 1);
		public static DateTime LastMenuOpened;
		public static readonly BOOL IgnoreAppFocusChange = new BOOL(false);
	}
}
