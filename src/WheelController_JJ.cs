/*
 * Drives a two-wheel result display for GameJJ. A two-character result string is split in two. The
 * first character goes to the outer wheel and the card value sprite, and the second goes to the
 * inner wheel and the card suit sprite. StartSpin animates both wheels and the bonus centre, and
 * the inner wheel's completion notifies GameJJ and reveals the result. ResetWheelComponents
 * cancels tweens and restores the default layout.
 */
using UnityEngine;
using UnityEngine.UI;

public class WheelController_JJ : MonoBehaviour
{
    public BonusType bonusType;
    public enum BonusType { NO_BONUS, BONUS_1, BONUS_2 }

    [Space]
    public GameObject centerWheel;
    public Sprite[] bonusValSprite;
    [Space]
    public Image bonusValueImg;

    public Transform resultObj;

    public Sprite[] cardValueI;
    public Sprite[] cardSuiteI;

    [Space]
    [Header("Wheels")]
    public Wheel_JJ outerWheel;
    public Wheel_JJ innerWheel;

    [Header("Highlights")]
    public Highlight_JJ highlight;

    /// <summary>
    /// Searched up the hierarchy on every access, so this object must sit under a GameJJ.
    /// </summary>
    private GameJJ gameS => gameObject.GetComponentInParent<GameJJ>();
    private bool prevBonusSpin;

    public void Reset()
    {
        outerWheel.Reset();
        innerWheel.Reset();
        highlight.ResetResult();
        ResetWheelComponents();
    }

    private void Awake()
    {
        // Clearing the delegates before subscribing leaves only these handlers on each wheel, so a
        // completion is not reported twice.
        outerWheel.OnSpinComplete = null;
        innerWheel.OnSpinComplete = null;
        outerWheel.OnSpinComplete += OnSpinCompleteOuter;
        innerWheel.OnSpinComplete += OnSpinCompleteInner;

        ResetWheelComponents();
    }

    /// <summary>
    /// Places both wheels on a result at once, without animation; winNum needs at least two
    /// characters or Substring throws.
    /// </summary>
    internal void SetWinPos(string winNum)
    {
        ResetWheelComponents();
        var valueNum = winNum.Substring(0, 1);
        var suitNum = winNum.Substring(1, 1);

        // The first character goes to the outer wheel and the second to the inner wheel;
        // StartSpin does the same.
        outerWheel.StartRotationImmediate(valueNum);
        innerWheel.StartRotationImmediate(suitNum);

    }

    internal void StartSpin(string winNum, bool bonusS, int bonusV)
    {
        gameS.audioManager.StartWheelSpin();
        ResetWheelComponents();
        // Stored for ShowBonusOnReset, which pulses the bonus only when this spin was a bonus
        // spin.
        prevBonusSpin = bonusS;
        var valueNum = winNum.Substring(0, 1);
        var suitNum = winNum.Substring(1, 1);

        outerWheel.StartRotation(valueNum);
        innerWheel.StartRotation(suitNum);

        if (gameS.playerBonus)
        {

            // The current bonusType is passed back in, so only the animation changes; bonusType
            // itself keeps its value.
            CentreWheelAnim(bonusType);

            if (bonusS)
            {
                // bonusV counts from 1, so a value of 2 picks bonusValSprite[1]; a spin without a
                // bonus uses the first sprite.
                bonusValueImg.sprite = bonusValSprite[bonusV - 1];
            }
            else
            {
                bonusValueImg.sprite = bonusValSprite[0];
            }
        }

        resultObj.gameObject.SetActive(false);
        // The result sprites are filled in now but stay hidden until ShowBonusAfterSpin activates
        // resultObj.
        UpdateWinNumber(winNum);

    }

    /// <summary>
    /// An empty string hides both images. Otherwise each character must be a digit within its
    /// sprite array: "23" shows cardValueI[2] and cardSuiteI[3].
    /// </summary>
    public void UpdateWinNumber(string number)
    {
        if (number != "")
        {
            resultObj.GetChild(0).GetComponent<Image>().enabled = true;
            resultObj.GetChild(1).GetComponent<Image>().enabled = true;

            int valueIndex, suitIndex;
            valueIndex = int.Parse(number.Substring(0, 1));
            suitIndex = int.Parse(number.Substring(1, 1));

            resultObj.GetChild(0).GetComponent<Image>().sprite = cardValueI[valueIndex];
            resultObj.GetChild(1).GetComponent<Image>().sprite = cardSuiteI[suitIndex];
        }
        else
        {
            resultObj.GetChild(0).GetComponent<Image>().enabled = false;
            resultObj.GetChild(1).GetComponent<Image>().enabled = false;
        }
    }

    void CentreWheelAnim(BonusType bonusT)
    {
        bonusType = bonusT;
        if (bonusT == BonusType.NO_BONUS)
        {
            centerWheel.GetComponent<Animator>().Play("IdleSpin");
        }
        else
        {
            centerWheel.GetComponent<Animator>().Play("2XAnim");
        }
    }

    public void ResetWheelComponents()
    {
        highlight.ResetResult();
        // Tweens are cancelled first, so a running one cannot overwrite the positions and scales
        // restored below.
        LeanTween.cancel(bonusValueImg.gameObject);
        LeanTween.cancel(resultObj.gameObject);

        bonusValueImg.color = new Color(255, 255, 255, 255);
        bonusValueImg.transform.localPosition = new Vector3(0, 0, 0);
        bonusValueImg.transform.localScale = new Vector3(1, 1, 1);
        bonusValueImg.gameObject.SetActive(false);

        resultObj.transform.localPosition = Vector3.zero;
        resultObj.transform.localScale = new Vector3(1, 1, 1);
        resultObj.gameObject.SetActive(false);

        UpdateWinNumber("");
    }

    public void ShowBonusBeforeSpin()
    {

    }

    public void ShowBonusAfterSpin()
    {


        // Only BONUS_2 shows the bonus image, and it lifts the result card 10 units.
        switch (bonusType)
        {
            case BonusType.BONUS_1:
                bonusValueImg.gameObject.SetActive(false);
                resultObj.transform.localPosition = Vector3.zero;
                break;
            case BonusType.BONUS_2:
                bonusValueImg.gameObject.SetActive(true);
                resultObj.transform.localPosition = new Vector3(0, 10, 0);
                break;
            case BonusType.NO_BONUS:
                bonusValueImg.gameObject.SetActive(false);
                resultObj.transform.localPosition = Vector3.zero;
                break;
            default:
                break;
        }

        resultObj.gameObject.SetActive(true);
    }

    public void ShowBonusOnSpin()
    {
        if (gameS.playerBonus)
        {
            // NO_BONUS falls to the default case, so for a bonus player the image stays shown, as
            // set just before the switch.
            LeanTween.cancel(bonusValueImg.GetComponent<RectTransform>());
            LeanTween.cancel(resultObj.gameObject);
            bonusValueImg.gameObject.SetActive(true);

            switch (bonusType)
            {
                case BonusType.BONUS_1:
                    if (gameS.bonusSpin)
                    {
                        bonusValueImg.gameObject.SetActive(true);
                    }
                    else
                    {
                        bonusValueImg.gameObject.SetActive(false);
                    }
                    break;
                case BonusType.BONUS_2:

                    bonusValueImg.gameObject.SetActive(true);
                    // Over 0.3 seconds the image shrinks to half size and slides down to y -35.
                    LeanTween.scale(bonusValueImg.GetComponent<RectTransform>(), new Vector3(0.5f, 0.5f, 0.5f), 0.3f);
                    LeanTween.moveLocal(bonusValueImg.gameObject, new Vector3(0f, -35f, 0f), 0.3f);
                    break;
                default:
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
        if (bonusType != BonusType.NO_BONUS)
        {
            // Pulses only after a bonus spin. The image starts transparent and fades in and out
            // while the result card shrinks to nothing and back. With int.MaxValue loops these run
            // until cancelled, as ResetWheelComponents does.
            if (prevBonusSpin)
            {
                bonusValueImg.gameObject.SetActive(true);
                bonusValueImg.transform.localPosition = new Vector3(0, 0, 0);
                resultObj.transform.localPosition = new Vector3(0, 0, 0);
                bonusValueImg.color = new Color(255, 255, 255, 0f);
                bonusValueImg.transform.localScale = new Vector3(1, 1, 1);

                LeanTween.cancel(bonusValueImg.GetComponent<RectTransform>());
                LeanTween.cancel(resultObj.gameObject);

                LeanTween.scale(resultObj.gameObject, new Vector3(0f, 0f, 0f), 1f).setLoopPingPong(int.MaxValue);
                LeanTween.alpha(bonusValueImg.GetComponent<RectTransform>(), 1, 1f).setLoopPingPong(int.MaxValue);

            }
        }
    }

    /// <summary>
    /// Finishing the outer wheel triggers nothing; the spin ends only when the inner wheel stops.
    /// </summary>
    public void OnSpinCompleteOuter(string winNumber)
    {
    }

    public void OnSpinCompleteMid(string winNumber)
    {

        highlight.ShowResult(1, winNumber);
    }

    public void OnSpinCompleteInner(string winNumber)
    {
        // Finishes the spin in sequence: it highlights the inner result, stops the spin sound,
        // notifies GameJJ and then reveals the result card for the bonus type.
        highlight.ShowResult(2, winNumber);
        gameS.audioManager.StopWheelSpin();
        gameS.SpinComplete();
        ShowBonusAfterSpin();
    }
}
