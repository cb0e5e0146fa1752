/*
 * Holds one inspector-set count, totalButtons, and has no behaviour.
 */
using UnityEngine;

public class RandomButton_SELNENOR : MonoBehaviour
{
    public int totalButtons;
}
