/*
 * Holds a single Text reference, msgTxt, for other code to set.
 */
using UnityEngine;
using UnityEngine.UI;

namespace FC1
{
    public class InstructionPanel_FC : MonoBehaviour
    {
        public Text msgTxt;
    }
}
