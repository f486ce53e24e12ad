/// <summary>
/// Synchronisation off as 0, the default, and on as 1.
/// </summary>
internal enum SyncState
{
	Off = 0,
	On = 1
}
