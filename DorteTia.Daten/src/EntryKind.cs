/// <summary>
/// Four entry kinds numbered 0 to 3; Kind0 is the default value.
/// </summary>
internal enum EntryKind
{
	Kind0 = 0,
	Kind1 = 1,
	Kind2 = 2,
	Kind3 = 3
}
