/*
 * Drives a bet button's highlight layer. Start hides the Animator, this Image and the Outline on
 * the parent's first child, and shows the normal sprite. PlayAnimation turns the Animator and
 * Outline on, and five seconds later SpriteChange sets the resting look, with the pink glow only
 * when glowPink is set. Button_JJ writes currentSprite and glowPink to choose that resting look.
 */
using UnityEngine;
using UnityEngine.UI;

public class BtnSpriteChange_JJ : MonoBehaviour
{
    public Sprite currentSprite;
    /// <summary>
    /// Found with GetComponentInParent on each access; it supplies the normal, bet and glow
    /// sprites.
    /// </summary>
    GameJJ gameS
    {
        get
        {
            return GetComponentInParent<GameJJ>();
        }
    }
    public bool glowPink;
    private void Start()
    {
        GetComponent<Animator>().enabled = false;
        GetComponent<Image>().enabled = false;
        transform.parent.GetChild(0).GetComponent<Outline>().enabled = false;
        currentSprite = gameS.normalSprite;
        transform.GetChild(0).GetComponent<Image>().sprite = currentSprite;
        transform.GetChild(0).GetComponent<Image>().color = new Color32(255, 255, 255, 255);
    }

    public void SpriteChange()
    {
        GetComponent<Animator>().enabled = false;
        if (glowPink)
        {
            GetComponent<Image>().enabled = true;
            GetComponent<Image>().sprite = gameS.betGlowSprite;
        }
        else
        {
            GetComponent<Image>().enabled = false;
        }
        transform.GetChild(0).GetComponent<Image>().sprite = currentSprite;
        transform.parent.GetChild(0).GetComponent<Outline>().enabled = false;
        GetComponent<Image>().color = new Color32(255, 255, 255, 255);
    }

    public void PlayAnimation()
    {
        GetComponent<Animator>().enabled = true;
        transform.parent.GetChild(0).GetComponent<Outline>().enabled = true;
        // Invoke takes the method name as a string, so renaming SpriteChange would silently stop
        // the delayed reset.
        Invoke("SpriteChange", 5f);
    }
}
