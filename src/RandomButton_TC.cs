/*
 * Holds only a button count, totalButtons, set in the Inspector.
 */
using UnityEngine;

public class RandomButton_TC : MonoBehaviour
{
	public int totalButtons;
}
