namespace Dortetia.Database.Gruppen
{
	public static class Gruppenverwaltung
	{
		static readonly object lockSingleton = new object();
		/// <summary>
		/// Created lazily under lockSingleton.
		/// </summary>
		static GruppenmanagerBase _instance = null;

		#region Properties

		public static GruppenmanagerBase Instance { get; }

		#endregion Properties
	}
}
