/*
 * Holds the Text component used for this panel's message.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SC1
{
    public class InstructionPanel_SC : MonoBehaviour
    {
        public Text msgTxt;
    }
}
