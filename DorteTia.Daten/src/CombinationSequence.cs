/*
 * Enumerates every way to pick auswahlGroesse entries from themenIds by stepping an ascending
 * index array through lexicographic order, yielding a new array for each combination.
 */
using System.Collections;
using System.Collections.Generic;

internal sealed partial class CombinationSequence : IEnumerable<int[]>
{
	readonly int[] themenIds;
	readonly int auswahlGroesse;

	internal CombinationSequence(int[] themenIds, int auswahlGroesse)
	{
		this.themenIds = themenIds;
		this.auswahlGroesse = auswahlGroesse;
	}

	/// <summary>
	/// Each combination lists the IDs in the order of themenIds.
	/// </summary>
	public IEnumerator<int[]> GetEnumerator()
	{
		if (auswahlGroesse <= 0 || auswahlGroesse > themenIds.Length)
			yield break;

		int[] index = new int[auswahlGroesse];
		for (int i = 0; i < auswahlGroesse; i++)
			index[i] = i;

		while (true)
		{
			int[] kombination = new int[auswahlGroesse];
			for (int i = 0; i < auswahlGroesse; i++)
				kombination[i] = themenIds[index[i]];
			yield return kombination;

			int pos = auswahlGroesse - 1;
			// Position pos is at its maximum when index[pos] equals n - k + pos; e.g. n=4, k=2
			// gives maxima 2 and 3, so {0,3} moves to {1,2}, and {2,3} ends the sequence.
			while (pos >= 0 && index[pos] == themenIds.Length - auswahlGroesse + pos)
				pos--;
			if (pos < 0)
				yield break;
			index[pos]++;
			for (int i = pos + 1; i < auswahlGroesse; i++)
				index[i] = index[i - 1] + 1;
		}
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}
}
