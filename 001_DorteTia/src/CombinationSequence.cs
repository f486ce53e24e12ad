using System.Collections;
using System.Collections.Generic;

internal sealed partial class CombinationSequence : IEnumerable<int[]>
{
	/// <summary>
	/// Topic IDs from which combinations of auswahlGroesse elements are enumerated.
	/// </summary>
	readonly int[] themenIds;
	readonly int auswahlGroesse;
}
