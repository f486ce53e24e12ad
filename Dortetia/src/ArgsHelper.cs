/*
 * Returns true when any command-line argument, lowercased, contains "notheorie"; a failure while
 * reading the arguments yields false.
 */
using System;
using System.Linq;

namespace Dortetia
{
	public static class ArgsHelper
	{
		public const string NoTheorie = "notheorie";

		public static bool IsTheorieDenied()
		{
			try
			{
				if (Environment.GetCommandLineArgs().Any(arg => arg.ToLower().Contains(NoTheorie)))
					return true;
			}
			catch (Exception)
			{
				return false;
			}

			return false;
		}
	}
}
