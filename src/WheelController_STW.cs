/*
 * Shows a spinning wheel and its bonus overlays. StartSpin resets the overlays, starts the spin
 * sound through GameSTW's audio manager and rotates outerWheel to the winning number. If the
 * player has a bonus, it also starts the centre animation and picks the bonus image. When
 * outerWheel raises OnSpinComplete, OnSpinCompleteOuter shows the highlight, stops the sound,
 * tells GameSTW the spin is done and reveals the result per bonusType. prevBonusSpin keeps whether
 * the last spin was a bonus spin so that ShowBonusOnReset can replay the bonus pulse.
 */
using UnityEngine;
using UnityEngine.UI;

public class WheelController_STW : MonoBehaviour {

    public BonusType bonusType;

    [Space]
    public GameObject centerWheel;
    public Sprite[] bonusValSprite;

    [Space]
    public Image bonusValueImg;
    public Text resultTxt;

    [Header("Wheels")]
    [Space]
    public Wheel_STW outerWheel;

    [Header("Highlights")]
    public Highlight_STW highlight;

    [Space]
    public GameObject frame;
    public Sprite defaultFrame;

    /// <summary>
    /// Written by StartSpin and read only by ShowBonusOnReset.
    /// </summary>
    private bool prevBonusSpin;

    /// <summary>
    /// Searched through the parent hierarchy on each access.
    /// </summary>
    private GameSTW gameS {
        get {
            return gameObject.GetComponentInParent<GameSTW>();
        }
    }

    public enum BonusType {
        NO_BONUS,
        BONUS_1,
        BONUS_2
    }

    public void Reset() {
        outerWheel.Reset();
        highlight.ResetResult();
        ResetWheelComponents();
    }

    // Use this for initialization
    void Awake() {
        outerWheel.OnSpinComplete = null; // make sure that always we are subscribed to only one listener
        outerWheel.OnSpinComplete += OnSpinCompleteOuter;

        // The frame and centre-parent animators start disabled. PlayHighlightAnim and
        // StopHighlightAnim switch them on and off.
        ResetWheelComponents();
        centerWheel.GetComponent<Animator>().Play("Idle");
        frame.GetComponent<Animator>().enabled = false;
        frame.GetComponent<Image>().sprite = defaultFrame;
        centerWheel.transform.parent.GetComponent<Animator>().enabled = false;
    }

    public void PlayHighlightAnim() {
        frame.GetComponent<Animator>().enabled = true;
        frame.GetComponent<Animator>().speed = 1;
        frame.GetComponent<Animator>().CrossFade("WheelFrame", 0.0f);
        centerWheel.transform.parent.GetComponent<Animator>().enabled = true;
    }

    public void StopHighlightAnim() {
        frame.GetComponent<Animator>().speed = 1;
        frame.GetComponent<Animator>().enabled = false;
        frame.GetComponent<Image>().sprite = defaultFrame;
        centerWheel.transform.parent.GetComponent<Animator>().enabled = false;
    }

    /// <summary>
    /// Places the wheel at the result at once, with no sound, bonus setup or completion overlay
    /// from this class.
    /// </summary>
    internal void SetWinPos(string winNum) {
        ResetWheelComponents();
        outerWheel.StartRotationImmediate(winNum);
    }

    internal void StartSpin(string winNum, bool bonusS, int bonusV) {
        ResetWheelComponents();
        gameS.audioManager.StartWheelSpin();

        prevBonusSpin = bonusS;

        // Runs after the reset so the wheel starts with no leftover overlays.
        outerWheel.StartRotation(winNum);

        if (gameS.playerBonus) {
            CentreWheelAnim(bonusType);

            if (bonusS) {
                // bonusV is one-based: bonusV 1 picks element 0, so it must lie between 1 and the
                // array length. A non-bonus spin also shows element 0.
                bonusValueImg.sprite = bonusValSprite[bonusV - 1];
            }
            else {
                bonusValueImg.sprite = bonusValSprite[0];
            }
        }

        // The result stays hidden until ShowBonusAfterSpin activates it, but its text is set now.
        resultTxt.gameObject.SetActive(false);
        resultTxt.text = winNum;
    }

    private void CentreWheelAnim(BonusType bonusT) {
        bonusType = bonusT;

        // Every value other than NO_BONUS plays the same "2xAnim" state.
        switch (bonusT) {
            case BonusType.NO_BONUS:
                centerWheel.GetComponent<Animator>().Play("Idle");
                break;
            default:
                centerWheel.GetComponent<Animator>().Play("2xAnim");
                break;
        }
    }

    /// <summary>
    /// Cancels running tweens before resetting position and scale, so a tween left running cannot
    /// move the overlays again.
    /// </summary>
    public void ResetWheelComponents() {
        highlight.ResetResult();
        LeanTween.cancel(bonusValueImg.gameObject);
        LeanTween.cancel(resultTxt.gameObject);
        bonusValueImg.color = new Color(255, 255, 255, 255);
        bonusValueImg.transform.localPosition = new Vector3(0, 0, 0);
        bonusValueImg.transform.localScale = new Vector3(1, 1, 1);
        bonusValueImg.gameObject.SetActive(false);

        resultTxt.transform.localPosition = Vector3.zero;
        resultTxt.transform.localScale = new Vector3(1, 1, 1);
        resultTxt.gameObject.SetActive(false);
        resultTxt.text = "";
    }

    public void ShowBonusBeforeSpin() {
    }

    public void ShowBonusAfterSpin() {
        switch (bonusType) {
            case BonusType.BONUS_1:
                bonusValueImg.gameObject.SetActive(false);
                resultTxt.transform.localPosition = Vector3.zero;
                break;
            case BonusType.BONUS_2:
                // Only BONUS_2 can show the bonus image after the spin, and only for a bonus
                // player. It raises the result by 10 to make room.
                bonusValueImg.gameObject.SetActive(gameS.playerBonus);
                resultTxt.transform.localPosition = new Vector3(0, 10, 0);
                break;
            case BonusType.NO_BONUS:
                bonusValueImg.gameObject.SetActive(false);
                resultTxt.transform.localPosition = Vector3.zero;
                break;
        }
        resultTxt.gameObject.SetActive(true);
    }

    public void ShowBonusOnSpin() {
        if (gameS.playerBonus) {
            // Cancelling first keeps repeated calls from stacking tweens.
            LeanTween.cancel(bonusValueImg.GetComponent<RectTransform>());
            LeanTween.cancel(resultTxt.gameObject);
            bonusValueImg.gameObject.SetActive(true);

            switch (bonusType) {
                case BonusType.BONUS_1:
                    bonusValueImg.gameObject.SetActive(true);
                    break;
                case BonusType.BONUS_2:
                    bonusValueImg.gameObject.SetActive(true);
                    // BONUS_2 shrinks the image to half size and moves it 35 down over 0.3 s.
                    // BONUS_1 just shows it in place.
                    LeanTween.scale(bonusValueImg.GetComponent<RectTransform>(), new Vector3(0.5f, 0.5f, 0.5f), 0.3f);
                    LeanTween.moveLocal(bonusValueImg.gameObject, new Vector3(0, -35, 0), 0.3f);
                    break;
            }
        }
        else {
            bonusValueImg.gameObject.SetActive(false);
        }
    }

    public void ShowBonusOnReset() {
        switch (bonusType) {
            case BonusType.NO_BONUS:
                break;
            case BonusType.BONUS_1:
            case BonusType.BONUS_2:
                // Only after a bonus spin: the result text scales to zero and back while the bonus
                // image fades in and out. Both loop until the tweens are cancelled, for example by
                // ResetWheelComponents.
                if (prevBonusSpin) {
                    bonusValueImg.gameObject.SetActive(true);
                    bonusValueImg.transform.localPosition = new Vector3(0, 0, 0);
                    resultTxt.transform.localPosition = new Vector3(0, 0, 0);
                    bonusValueImg.color = new Color(255, 255, 255, 0);
                    bonusValueImg.transform.localScale = new Vector3(1, 1, 1);

                    LeanTween.cancel(bonusValueImg.GetComponent<RectTransform>());
                    LeanTween.cancel(resultTxt.gameObject);
                    LeanTween.scale(resultTxt.gameObject, new Vector3(0, 0, 0), 1f).setLoopPingPong(int.MaxValue);
                    LeanTween.alpha(bonusValueImg.GetComponent<RectTransform>(), 1f, 1f).setLoopPingPong(int.MaxValue);
                }
                break;
        }
    }

    // outer wheel has completed spining
    public void OnSpinCompleteOuter(string winNumber) {
        // The highlight and completion notice come before the result is revealed.
        // GameSTW.SpinComplete runs while the result text is still hidden.
        highlight.ShowResult(0, winNumber);
        gameS.audioManager.StopWheelSpin();
        gameS.SpinComplete();
        ShowBonusAfterSpin();
    }
}
