/*
 * Makes a chip button selectable. A click clears every chip, stores this chip's value as the
 * current one and turns off remove mode. The chip is then marked either with the moving highlight
 * or by enlarging it slightly.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class BetChip_STW : MonoBehaviour
{
    public bool isSelected;
    public int chipValue;
    /// <summary>
    /// Searched up the hierarchy on each access, so the chip must sit under a GameSTW.
    /// </summary>
    private GameSTW gameS => transform.GetComponentInParent<GameSTW>();
    private void Awake()
    {
        // Only listeners added at run time are removed; listeners set in the inspector stay
        // attached.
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
            gameS.betChipsController.chipHighlight.gameObject.SetActive(false);
            transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);

        }


        isSelected = true;
    }

    private void Update()
    {
        // Moves the highlight onto the chip every frame, so it follows the chip if the layout
        // moves.
        if (isSelected && gameS.betChipsController.showHighlight)
        {
            gameS.betChipsController.chipHighlight.position = transform.position;
        }

    }

    internal void ResetChip()
    {
        isSelected = false;
        transform.localScale = new Vector3(1f, 1f, 1f);

    }
}
