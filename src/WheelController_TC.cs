/*
 * Drives three concentric wheels to a three-digit result and stages the result text, highlight and
 * bonus image around the spin. StartSpin resets the display and gives each wheel one digit. When
 * the player has a bonus, it also plays the centre animation and picks a bonus sprite. Each
 * wheel's OnSpinComplete fills its highlight slot; the inner wheel also stops the spin sound,
 * calls GameTC.SpinComplete and reveals the result. SetWinPos sets the same positions without any
 * completion callbacks.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(AudioSource))]
public class WheelController_TC : MonoBehaviour
{
    /// <summary>
    /// Looked up in the parents on every access.
    /// </summary>
    private GameTC gameS => gameObject.GetComponentInParent<GameTC>();
    /// <summary>
    /// In the code here only CentreWheelAnim writes it, and StartSpin passes the current value, so
    /// the inspector setting decides it.
    /// </summary>
    public BonusType bonusType;
    public enum BonusType { NO_BONUS, BONUS_1, BONUS_2 }
    [Space]
    [SerializeField] public GameObject centerWheel;

    /// <summary>
    /// A bonus spin uses index bonusV - 1; otherwise index 0 is used.
    /// </summary>
    public Sprite[] bonusValSprite;
    [Space]
    public Image bonusValueImg;
    public Text resultTxt;
    [Space]

    [Header("Wheels")]
    public Wheel_TC outerWheel;
    public Wheel_TC midWheel;
    public Wheel_TC innerWheel;

    [Header("Highlights")]
    public Highlight_TC highlight;

    /// <summary>
    /// Records whether the last StartSpin was a bonus spin, for ShowBonusOnReset.
    /// </summary>
    private bool prevBonusSpin;

    public void Reset()
    {
        outerWheel.Reset();
        midWheel.Reset();
        innerWheel.Reset();
        highlight.ResetResult();
        ResetWheelComponents();
    }

    private void Awake()
    {
        // Clearing before subscribing leaves each wheel with exactly one handler.
        outerWheel.OnSpinComplete = null;
        midWheel.OnSpinComplete = null;
        innerWheel.OnSpinComplete = null;
        outerWheel.OnSpinComplete += OnSpinCompleteOuter;
        midWheel.OnSpinComplete += OnSpinCompleteMid;
        innerWheel.OnSpinComplete += OnSpinCompleteInner;
        ResetWheelComponents();
    }

    /// <summary>
    /// winNum needs at least three characters, each a digit: "507" sends 5 to the outer wheel, 0 to
    /// the middle and 7 to the inner. Immediate rotation fires no OnSpinComplete, so there is no
    /// highlight, sound or SpinComplete.
    /// </summary>
    internal void SetWinPos(string winNum)
    {
        ResetWheelComponents();
        string outwinNum = winNum.Substring(0, 1);
        string midwinNum = winNum.Substring(1, 1);
        string inwinNum = winNum.Substring(2, 1);
        outerWheel.StartRotationImmediate(outwinNum);
        midWheel.StartRotationImmediate(midwinNum);
        innerWheel.StartRotationImmediate(inwinNum);
    }

    internal void StartSpin(string winNum, bool bonusS, int bonusV)
    {
        ResetWheelComponents();
        gameS.audioManager.StartWheelSpin();
        prevBonusSpin = bonusS;
        string outwinNum = winNum.Substring(0, 1);
        string midwinNum = winNum.Substring(1, 1);
        string inwinNum = winNum.Substring(2, 1);

        outerWheel.StartRotation(outwinNum);
        midWheel.StartRotation(midwinNum);
        innerWheel.StartRotation(inwinNum);

        // Without playerBonus the centre animation and bonus sprite are left unchanged.
        if (gameS.playerBonus)
        {
            CentreWheelAnim(bonusType);
            // bonusV must be from 1 to the sprite count; 3 selects element 2.
            if (bonusS)
                bonusValueImg.sprite = bonusValSprite[bonusV - 1];
            else
                bonusValueImg.sprite = bonusValSprite[0];
        }

        // Stays hidden until ShowBonusAfterSpin runs after the inner wheel stops.
        resultTxt.gameObject.SetActive(false);
        resultTxt.text = winNum;
    }
    private void CentreWheelAnim(BonusType bonusT)
    {
        bonusType = bonusT;
        // Both bonus types play the same animator state, while NO_BONUS returns to Idle.
        switch (bonusT)
        {
            case BonusType.NO_BONUS:
                centerWheel.GetComponent<Animator>().Play("Idle");
                break;
            case BonusType.BONUS_1:
            case BonusType.BONUS_2:
                centerWheel.GetComponent<Animator>().Play("twoxthreexanim_g2");
                break;
        }
    }
    public void ResetWheelComponents()
    {
        // Tweens are cancelled before the reset so a running tween cannot overwrite the values set
        // here.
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

    public void ShowBonusBeforeSpin()
    {

    }

    public void ShowBonusAfterSpin()
    {
        // BONUS_2 shows the image only when playerBonus is set and lifts the text 10 units to make
        // room; the other types hide the image and centre the text.
        switch (bonusType)
        {
            case BonusType.BONUS_1:
                bonusValueImg.gameObject.SetActive(false);
                resultTxt.transform.localPosition = Vector3.zero;
                break;
            case BonusType.BONUS_2:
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

    public void ShowBonusOnSpin()
    {
        if (gameS.playerBonus)
        {
            LeanTween.cancel(bonusValueImg.GetComponent<RectTransform>());
            LeanTween.cancel(resultTxt.gameObject);

            // Enabled before the switch, so NO_BONUS leaves the image visible.
            bonusValueImg.gameObject.SetActive(true);

            switch (bonusType)
            {
                case BonusType.BONUS_1:
                    if (gameS.bonusSpin)
                        bonusValueImg.gameObject.SetActive(true);
                    else
                        bonusValueImg.gameObject.SetActive(false);
                    break;
                case BonusType.BONUS_2:
                    bonusValueImg.gameObject.SetActive(true);
                    // Shrinks the image to half size and moves it 35 units down over 0.3 seconds.
                    LeanTween.scale(bonusValueImg.GetComponent<RectTransform>(), new Vector3(0.5f, 0.5f, 0.5f), 0.3f);
                    LeanTween.moveLocal(bonusValueImg.gameObject, new Vector3(0, -35, 0), 0.3f);
                    break;
            }
        }
        else
        {
            bonusValueImg.gameObject.SetActive(false);
        }
    }

    public void ShowBonusOnReset()
    {
        switch (bonusType)
        {
            case BonusType.NO_BONUS:
                break;
            case BonusType.BONUS_1:
            case BonusType.BONUS_2:
                // After a bonus spin, the result text scale and the image alpha ping-pong over one
                // second each, practically forever, until cancelled.
                if (prevBonusSpin)
                {
                    bonusValueImg.gameObject.SetActive(true);
                    bonusValueImg.transform.localPosition = new Vector3(0, 0, 0);
                    resultTxt.transform.localPosition = new Vector3(0, 0, 0);
                    bonusValueImg.color = new Color(255, 255, 255, 0);
                    bonusValueImg.transform.localScale = new Vector3(1, 1, 1);
                    LeanTween.cancel(bonusValueImg.GetComponent<RectTransform>());
                    LeanTween.cancel(resultTxt.gameObject);
                    LeanTween.scale(resultTxt.gameObject, new Vector3(0, 0, 0), 1).setLoopPingPong(int.MaxValue);
                    LeanTween.alpha(bonusValueImg.GetComponent<RectTransform>(), 1, 1).setLoopPingPong(int.MaxValue);
                }
                break;
        }
    }

    /// <summary>
    /// The outer and middle wheels only fill their highlight slots and play the stop sound.
    /// </summary>
    public void OnSpinCompleteOuter(string winNumber)
    {
        highlight.ShowResult(0, winNumber);
        gameS.PlayMusic(GameUtil.Music.WHEEL_STOP);
    }

    public void OnSpinCompleteMid(string winNumber)
    {
        highlight.ShowResult(1, winNumber);
        gameS.PlayMusic(GameUtil.Music.WHEEL_STOP);
    }

    /// <summary>
    /// The inner wheel closes the spin: SpinComplete runs before ShowBonusAfterSpin reveals the
    /// result text.
    /// </summary>
    public void OnSpinCompleteInner(string winNumber)
    {
        highlight.ShowResult(2, winNumber);
        gameS.audioManager.StopWheelSpin();
        gameS.PlayMusic(GameUtil.Music.WHEEL_STOP);
        gameS.SpinComplete();
        ShowBonusAfterSpin();
    }
}
