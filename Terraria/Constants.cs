/*
 * Static release values shared across the program; Program reads version and subVersion when
 * writing version and launcher files.
 */
using System;

namespace Terraria
{
	public class Constants
	{
		public static bool betaRelease = false;

		public static string version = "0.30.4";

		public static string subVersion = "a";

		public static bool InTheWork = false;

		public static string tConfigFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\My Games\\Terraria";
	}
}
