/// <summary>
/// Import modes 0 to 3; Default and Unspecified share the value 0.
/// </summary>
internal enum ImportMode
{
	Unspecified = 0,
	Primary = 1,
	Secondary = 2,
	Tertiary = 3,
	Default = 0
}
