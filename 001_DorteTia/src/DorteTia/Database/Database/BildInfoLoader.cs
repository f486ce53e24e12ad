namespace Dortetia.Database.Database
{
	public static class BildInfoLoader
	{
		private static bool _haslicenseKartenRight = false;


		#region Properties

		/// <summary>
		/// Whether the licence grants the map (Karten) right.
		/// </summary>
		public static bool HasLicenseKartenRight { get; set; }

		#endregion Properties
	}

}
