/*
 * Shows or hides the frame object and plays highlight animations. PlayHighlightAnim starts the
 * diamond animator's state and snaps the frame's Animator, looked up on every access, into its
 * frame state at normal speed.
 */
using UnityEngine;
using UnityEngine.UI;

namespace FC1
{
    public class Highlight_FC : MonoBehaviour
    {
        public GameObject frame;
        public GameObject HighLightBG;
        public Animator diamondAnim;

        Animator animator { get { return frame.GetComponent<Animator>(); } }
        
        public void ResetResult()
        {
            frame.SetActive(false);
        }
        

        public void PlayHighlightAnim()
        {
            diamondAnim.Play("diamondAnim");
            animator.enabled = true;
            animator.speed = 1;
            animator.CrossFade("FrameAnim", 0);
        }

        internal void ShowResult(int wheelIndex, string winNum)
        {
            frame.SetActive(true);
        }

       
    }
}
