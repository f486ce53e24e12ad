/// <summary>
/// Six stages numbered 0 to 5; Stage0 is the default value.
/// </summary>
internal enum ProcessStage
{
	Stage0 = 0,
	Stage1 = 1,
	Stage2 = 2,
	Stage3 = 3,
	Stage4 = 4,
	Stage5 = 5
}
