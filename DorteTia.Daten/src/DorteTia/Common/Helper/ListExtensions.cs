using System;
using System.Collections.Generic;

namespace Dortetia.Common.Helper
{
	public static class ListExtensions
	{
		private static readonly Random Zufall = new Random();

		/// <summary>
		/// Shuffles the list in place (Fisher-Yates). Catalogues are also built on worker threads,
		/// so the shared Random is locked.
		/// </summary>
		public static void MixElements<T>(this List<T> list)
		{
			lock (Zufall)
			{
				for (int i = list.Count - 1; i > 0; i--)
				{
					int j = Zufall.Next(i + 1);
					T element = list[i];
					list[i] = list[j];
					list[j] = element;
				}
			}
		}
	}
}
