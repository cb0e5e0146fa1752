/*
 * Makes a UI button act as a betting chip. A click clears every chip's selection through the
 * parent game's BetChipController_JJ, stores this chip's value as the current selection, plays the
 * chip sound and leaves remove mode. The selected chip is marked either by the shared highlight,
 * which Update moves onto it every frame, or by scaling the chip to 1.1.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class BetChip_JJ : MonoBehaviour

{
    public bool isSelected;
    public int chipValue;

    GameJJ gameS
    {
        get { return transform.GetComponentInParent<GameJJ>(); }
    }

    void Awake()
    {
        // Removing first leaves SelectChip as the only click handler on the button.
        GetComponent<Button>().onClick.RemoveAllListeners();
        GetComponent<Button>().onClick.AddListener(SelectChip);
    }

    public void SelectChip()
    {
        gameS.betChipsController.ResetChips();
        gameS.betChipsController.curSelectedChip = chipValue;
        gameS.PlayMusic(GameUtil.Music.CHIPS);
        gameS.removeMode = false;

        if (gameS.betChipsController.showHighlight)
        {
            gameS.betChipsController.chipHighlight.gameObject.SetActive(true);
            gameS.betChipsController.chipHighlight.position = transform.position;
        }
        else
        {
            transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);

        }


        isSelected = true;

    }

    void Update()
    {
        if (isSelected)
        {
            if (gameS.betChipsController.showHighlight)
            {
                gameS.betChipsController.chipHighlight.position = transform.position;
            }
        }
    }

    internal void ResetChip()
    {
        isSelected = false;
        transform.localScale = new Vector3(1, 1, 1);

    }
}
