/// <summary>
/// An arbitrary object paired with the EntryKind that labels it.
/// </summary>
internal struct TaggedValue
{
	public EntryKind Kind;

	public object Value;
}
