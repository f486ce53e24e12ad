/// <summary>
/// A size, ready and enabled flags, and Invoke taking a target and arguments.
/// </summary>
internal interface IInvocationTarget
{
	long Size { get; }

	bool IsReady { get; }

	bool IsEnabled { get; }

	object Invoke(object target, object[] arguments);
}
