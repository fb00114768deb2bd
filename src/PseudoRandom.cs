/*
 * Picks indices from 0 to n-1 using weights that start at 1 each and always sum to n. The index
 * just picked drops to weight 0, which makes an immediate repeat unlikely.
 */
using UnityEngine;

public class PseudoRandom
{
	private float[] p;
	private float pSum;

	public PseudoRandom(int arrayLength)
	{
		p = new float[arrayLength];

		for (int i = 0; i < arrayLength; i++)
			p[i] = 1;

		pSum = arrayLength;
	}

	public int Next
	{
		get
		{
			float rndValue = Random.Range(0f, pSum);
			int result = 0;
			float sum = 0;
			for (; result < p.Length; result++)
				if (sum + p[result] > rndValue) break;
				else sum += p[result];
			// Random.Range includes its float maximum. When the roll equals pSum, no break
			// happens, so the last index is used.
			if (result == p.Length) result--;

			Rebalance(result);

			return result;
		}
	}

	private void Rebalance(int lastResult)
	{
		// Shares the picked weight equally among the others. For example, weights 1,1,1 with index
		// 0 picked become 0,1.5,1.5, which still sum to 3.
		float balanceValue = p[lastResult] / ((float)p.Length - 1);

		for (int i = 0; i < p.Length; i++)
			if (i == lastResult) p[i] = 0;
			else p[i] += balanceValue;
	}
}
