/*
 * Holds only a public integer array, availablePoints, and has no behaviour.
 */
using UnityEngine;

namespace RT1
{
	public class BallPath : MonoBehaviour
	{
		public int[] availablePoints;
	}
}
