/*
 * Makes a chip act as a selectable bet amount. A click resets every chip through the parent
 * GameTC's controller, stores this chip's value as the current one, plays the chip sound and turns
 * off remove mode. The selection then shows either as the shared highlight placed on the chip or
 * as the chip enlarged to 1.1.
 */
using UnityEngine;
using UnityEngine.UI;

public class BetChip_TC : MonoBehaviour {

    public bool isSelected;
    public int chipValue;

    /// <summary>
    /// Looked up through the parent hierarchy on each use, so the chip must sit under a GameTC.
    /// </summary>
    private GameTC gameS {
        get {
            return transform.GetComponentInParent<GameTC>();
        }
    }

    private void Awake() {
        // Clearing the script-added listeners first leaves a single runtime SelectChip listener if
        // Awake runs again.
        GetComponent<Button>().onClick.RemoveAllListeners();
        GetComponent<Button>().onClick.AddListener(() => SelectChip());
    }

    public void SelectChip() {
        // Resetting every chip first sets each one back to unselected and scale 1, so only this
        // chip ends up selected or enlarged.
        gameS.betChipsController.ResetChips();

        gameS.betChipsController.curSelectedChip = chipValue;

        gameS.PlayMusic(GameUtil.Music.CHIPS);

        gameS.removeMode = false;

        if (gameS.betChipsController.showHighlight) {
            gameS.betChipsController.chipHighlight.gameObject.SetActive(true);
            gameS.betChipsController.chipHighlight.position = transform.position;
        }
        else {
            gameS.betChipsController.chipHighlight.gameObject.SetActive(false);
            transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
        }
        isSelected = true;
    }

    // Update is called once per frame
    void Update() {
        if (gameS.betChipsController.showHighlight) {
            if (isSelected) {
                // In highlight mode the selected chip moves the marker onto its own local position
                // every frame, so the marker follows it.
                gameS.betChipsController.chipHighlight.transform.localPosition = transform.localPosition;
            }
        }
    }

    internal void ResetChip() {
        isSelected = false;
        transform.localScale = new Vector3(1, 1, 1);
    }
}
