/// <summary>
/// Pairs a name with an ImportMode group, both settable within the assembly.
/// </summary>
internal sealed class LicenseRecord
{
	private string _name;
	private ImportMode _group;

	#region Properties

	internal string Name { get; set; }

	internal ImportMode Group { get; set; }

	#endregion
}
