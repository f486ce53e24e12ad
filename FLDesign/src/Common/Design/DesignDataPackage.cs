namespace Dortetia.Common.Design
{
	/// <summary>
	/// What a design shows from the database and licence (version, database date, title).
	/// </summary>
	public class DesignDataPackage
	{
		public string FullSoftwareVersion { get; set; }

		public string DataBaseLastModification { get; set; }

		public string ProgramTitleFromDb { get; set; }

		public bool IsVokabelModus { get; set; }
	}
}
