using UnityEngine;
using UnityEngine.UI;

public class BetChip_SELNENOR : MonoBehaviour
{
    public bool isSelected;
    public int chipValue;

    /// <summary>
    /// Looked up through the parents on every access, so the chip must sit under a GameSELNENOR.
    /// </summary>
    GameSELNENOR gameS
    {
        get { return transform.GetComponentInParent<GameSELNENOR>(); }
    }

    private void Awake()
    {
        // Clears listeners first so the chip's own SelectChip is the only click handler.
        GetComponent<Button>().onClick.RemoveAllListeners();
        GetComponent<Button>().onClick.AddListener(SelectChip);
    }

    public void SelectChip()
    {
        // Every chip is reset before this one is marked, so only one stays selected and scaled.
        gameS.betChipsController.ResetChips();

        //Set current selected chip value
        gameS.betChipsController.curSelectedChip = chipValue;

        //Play SFX
        gameS.PlayMusic(GameUtil.Music.CHIPS);

        // Picking a chip leaves remove mode, so the next table click places a bet instead of
        // undoing one.
        gameS.removeMode = false;

        if (gameS.betChipsController.showHighlight)
        {
            gameS.betChipsController.chipHighlight.position = transform.position;
        }
        else
        {
            // Without the highlight, the selected chip is shown by scaling it up; ResetChip puts
            // it back to 1.
            transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
        }

        isSelected = true;
    }

    internal void ResetChip()
    {
            isSelected = false;
            transform.localScale = new Vector3(1, 1, 1);
    }
}
