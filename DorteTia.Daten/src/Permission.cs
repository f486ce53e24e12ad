/// <summary>
/// Read, Write and Execute are the distinct bits 1, 2 and 4; None is 0.
/// </summary>
internal enum Permission
{
	None = 0,
	Read = 1,
	Write = 2,
	Execute = 4
}
