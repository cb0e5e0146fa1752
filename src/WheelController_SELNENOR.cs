/*
 * Runs a two-wheel spin whose result is a two-character string: the first character goes to the
 * outer wheel and the second to the inner. StartSpin resets the displays and starts the spin sound
 * and both rotations; with player bonus on, it also plays the centre animation and picks a bonus
 * sprite. SetWinPos places the wheels without animating. Completion returns through the
 * OnSpinComplete callbacks wired in Awake: the outer wheel highlights its result, and the inner
 * wheel also notifies GameSELNENOR, reveals the result text and stops the sound. bonusType decides
 * what the Show methods display.
 */
using UnityEngine;
using UnityEngine.UI;

public class WheelController_SELNENOR : MonoBehaviour
{

    public enum BonusType
    {
        NO_BONUS,
        BONUS_1,
        BONUS_2
    }

    public BonusType bonusType;

    [Space]
    public GameObject centerWheel;

    public Sprite[] bonusValSprite;

    [Space]
    public Image bonusValueImg;

    public Text resultTxt;

    [Space]
    [Header("Wheels")]
    public Wheel_SELNENOR outerWheel;
    public Wheel_SELNENOR innerWheel;

    [Header("Highlights")]
    public Highlight_SELNENOR highlight;

    /// <summary>
    /// Holds StartSpin's bonus flag so ShowBonusOnReset can later decide whether to pulse the bonus
    /// image.
    /// </summary>
    private bool prevBonusSpin;

    public GameObject wheelFrameAnim;
    public ParticleSystem firePS;

    public GameObject winConfed;

    GameSELNENOR gameS
    {
        get
        {
            return gameObject.GetComponentInParent<GameSELNENOR>();
        }
    }

    public void Reset()
    {
        outerWheel.Reset();
        innerWheel.Reset();
        highlight.ResetResult();
        ResetWheelComponents();
        firePS.gameObject.SetActive(false);
    }

    /// <summary>
    /// Setting the callbacks to null first drops any handlers already attached, so each wheel ends
    /// up with exactly one handler from here.
    /// </summary>
    private void Awake()
    {
        outerWheel.OnSpinComplete = null;
        innerWheel.OnSpinComplete = null;

        outerWheel.OnSpinComplete += OnSpinCompleteOuter;
        innerWheel.OnSpinComplete += OnSpinCompleteInner;

        ResetWheelComponents();
    }

    public void PowerSpinParticle()
    {
        firePS.gameObject.SetActive(true);
        firePS.Play();
    }

    /// <summary>
    /// winNum needs at least two characters, or Substring throws.
    /// </summary>
    internal void SetWinPos(string winNum)
    {
        ResetWheelComponents();
        string winNumberOuter = winNum.Substring(0, 1);
        string winNumberInner = winNum.Substring(1, 1);
        // spin the outer wheel
        outerWheel.StartRotationImmediate(winNumberOuter);
        // spin the inner wheel
        innerWheel.StartRotationImmediate(winNumberInner);
    }

    internal void StartSpin(string winNum, bool bonusS, int bonusV)
    {
        ResetWheelComponents();
        gameS.audioManager.StartWheelSpin();
        prevBonusSpin = bonusS;
        string winNumberOuter = winNum.Substring(0, 1);
        string winNumberInner = winNum.Substring(1, 1);

        // spin the outer wheel
        outerWheel.StartRotation(winNumberOuter);
        // spin the inner wheel
        innerWheel.StartRotation(winNumberInner);

        // bonusV is a 1-based index: bonus 2 shows bonusValSprite[1], and a non-bonus spin shows
        // entry 0. With bonusS true, bonusV must lie between 1 and the array length.
        if (Aptitude.GameController.Instance.playerBonus)
        {
            CentreWheelAnim(bonusType);

            if (bonusS)
            {
                bonusValueImg.sprite = bonusValSprite[bonusV - 1];
            }
            else
            {
                bonusValueImg.sprite = bonusValSprite[0];
            }
        }

        // The text is set now but stays hidden until ShowBonusAfterSpin reveals it when the inner
        // wheel stops.
        resultTxt.gameObject.SetActive(false);
        resultTxt.text = winNum;
    }

    /// <summary>
    /// Both bonus kinds play the same "2xAnim" state; only NO_BONUS plays "WinAnim".
    /// </summary>
    private void CentreWheelAnim(BonusType bonusT)
    {
        bonusType = bonusT;
        switch (bonusT)
        {
            case BonusType.NO_BONUS:
                centerWheel.GetComponent<Animator>().Play("WinAnim");
                break;
            case BonusType.BONUS_1:
            case BonusType.BONUS_2:
                centerWheel.GetComponent<Animator>().Play("2xAnim");
                break;
        }
    }

    /// <summary>
    /// Cancels running tweens before restoring position, scale and visibility, so an unfinished
    /// tween cannot move the image or text afterwards.
    /// </summary>
    public void ResetWheelComponents()
    {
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

    /// <summary>
    /// Only BONUS_2 shows the bonus image, and it raises the result text to y 10 to make room; the
    /// other types centre the text.
    /// </summary>
    public void ShowBonusAfterSpin()
    {
        switch (bonusType)
        {
            case BonusType.BONUS_1:
                bonusValueImg.gameObject.SetActive(false);
                resultTxt.transform.localPosition = Vector3.zero;
                break;
            case BonusType.BONUS_2:
                bonusValueImg.gameObject.SetActive(true);
                resultTxt.transform.localPosition = new Vector3(0, 10, 0);
                break;
            case BonusType.NO_BONUS:
                bonusValueImg.gameObject.SetActive(false);
                resultTxt.transform.localPosition = Vector3.zero;
                break;
        }
        resultTxt.gameObject.SetActive(true);
    }

    /// <summary>
    /// Runs from the centre-wheel animation event. With player bonus on, BONUS_2 shrinks the image
    /// to half size and moves it to y -35 over 0.3 seconds. BONUS_1 shows the image only during a
    /// bonus spin. NO_BONUS keeps the image shown by the line above.
    /// </summary>
    public void ShowBonusOnSpin()
    {
        if (Aptitude.GameController.Instance.playerBonus)
        {
            LeanTween.cancel(bonusValueImg.GetComponent<RectTransform>());
            LeanTween.cancel(resultTxt.gameObject);

            bonusValueImg.gameObject.SetActive(true);

            switch (bonusType)
            {
                case BonusType.BONUS_1:
                    if (gameS.bonusSpin)
                    {
                        bonusValueImg.gameObject.SetActive(true);
                        break;
                    }
                    else
                    {
                        bonusValueImg.gameObject.SetActive(false);
                        break;
                    }

                case BonusType.BONUS_2:
                    bonusValueImg.gameObject.SetActive(true);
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

    /// <summary>
    /// Applies only to bonus types after a bonus spin. The image restarts at full size with alpha
    /// 0. Then the image alpha pingpongs to 1 and the text scale to 0, each over 1 second, for
    /// int.MaxValue loops, until ResetWheelComponents cancels them.
    /// </summary>
    public void ShowBonusOnReset()
    {
        switch (bonusType)
        {
            case BonusType.BONUS_2:
            case BonusType.BONUS_1:
                if (prevBonusSpin)
                {
                    bonusValueImg.gameObject.SetActive(true);
                    bonusValueImg.transform.localPosition = new Vector3(0, 0, 0);
                    resultTxt.transform.localPosition = new Vector3(0, 0, 0);

                    bonusValueImg.color = new Color(255, 255, 255, 0);
                    bonusValueImg.transform.localScale = new Vector3(1, 1, 1);

                    LeanTween.cancel(bonusValueImg.GetComponent<RectTransform>());
                    LeanTween.cancel(resultTxt.gameObject);

                    LeanTween.scale(resultTxt.gameObject, new Vector3(0, 0, 0), 1f).setLoopPingPong(int.MaxValue);
                    LeanTween.alpha(bonusValueImg.GetComponent<RectTransform>(), 1, 1).setLoopPingPong(int.MaxValue);
                }
                break;
        }
    }

    /// <summary>
    /// Index 0 is the outer ring's highlight; the inner wheel uses 1.
    /// </summary>
    public void OnSpinCompleteOuter(string winNumber)
    {
        highlight.ShowResult(0, winNumber);
    }

    /// <summary>
    /// The inner wheel's completion, not the outer's, is treated as the end of the whole spin.
    /// </summary>
    public void OnSpinCompleteInner(string winNumber)
    {
        highlight.ShowResult(1, winNumber);
        gameS.SpinComplete();
        ShowBonusAfterSpin();
        gameS.audioManager.StopWheelSpin();
    }

    /// <summary>
    /// show only controls the wheel frame animation. The confetti always plays, restarted by Stop
    /// and then Play, and HideWinAnim hides both after 4 seconds through a name-based Invoke.
    /// </summary>
    internal void ShowWinAnim(bool show)
    {
        if (show)
        {
            wheelFrameAnim.SetActive(true);
        }
        else
        {
            wheelFrameAnim.SetActive(false);
        }

        winConfed.SetActive(true);
        winConfed.transform.GetChild(0).GetComponent<ParticleSystem>().Stop();
        winConfed.transform.GetChild(0).GetComponent<ParticleSystem>().Play();
        Invoke("HideWinAnim", 4);
    }

    private void HideWinAnim()
    {
        winConfed.SetActive(false);
        wheelFrameAnim.SetActive(false);
    }

}
