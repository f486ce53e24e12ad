/// <summary>
/// Two connection kinds, 1 and 2; the default value 0 has no name.
/// </summary>
internal enum ConnectionKind
{
	Primary = 1,
	Secondary = 2
}
