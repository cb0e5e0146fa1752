// The FC card wheel: the outer ring lands on the rank and the inner ring on the suit of the result.
using UnityEngine;
using UnityEngine.UI;

namespace FC1
{
    /// <summary>
    /// Like SC1's WheelController_SC, for FC's result: a suit digit then a rank 0-12, e.g. "012"
    /// is suit 0, rank 12. When both rings have stopped it calls GameFC.SpinComplete.
    /// </summary>
    public class WheelController_FC : MonoBehaviour
    {
        public enum BonusType
        {
            NO_BONUS,
            BONUS_1,
            BONUS_2
        }

        public BonusType bonusType;

        private GameFC gameS => GetComponentInParent<GameFC>();

        [Space]
        public GameObject centerWheel;
        public Sprite[] bonusValSprite;

        [Space]
        public Image bonusValueImg;

        /// <summary>
        /// Child 0 shows the rank (a Text), child 1 the suit (an Image).
        /// </summary>
        public Transform resultObj;

        [Space]
        [Header("Wheels")]
        public Wheel_FC outerWheel;
        public Wheel_FC innerWheel;

        [Header("Highlights")]
        public Highlight_FC highlight;

        bool prevBonusSpin;
        bool outerStopped, innerStopped;

        void Awake()
        {
            outerWheel.OnSpinComplete = null;
            innerWheel.OnSpinComplete = null;

            outerWheel.OnSpinComplete += OnSpinCompleteOuter;
            innerWheel.OnSpinComplete += OnSpinCompleteInner;

            ResetWheelComponents();
        }

        public void Reset()
        {
            outerWheel.Reset();
            innerWheel.Reset();

            ResetWheelComponents();
        }

        static string Suit(string winNum)
        {
            return winNum.Substring(0, 1);
        }

        static string Rank(string winNum)
        {
            return winNum.Substring(1);
        }

        /// <summary>
        /// Places both rings on the result with no animation.
        /// </summary>
        internal void SetWinPos(string winNum)
        {
            ResetWheelComponents();

            outerWheel.StartRotationImmediate(Rank(winNum));
            innerWheel.StartRotationImmediate(Suit(winNum));
        }

        /// <summary>
        /// bonusV is 1-based when bonusS is true, so a bonus value of 2 shows bonusValSprite[1].
        /// </summary>
        internal void StartSpin(string winNum, bool bonusS, int bonusV)
        {
            ResetWheelComponents();

            gameS.audioManager.StartWheelSpin();

            prevBonusSpin = bonusS;
            outerStopped = false;
            innerStopped = false;

            outerWheel.StartRotation(Rank(winNum));
            innerWheel.StartRotation(Suit(winNum));

            CentreWheelAnim(bonusType);

            if (bonusS)
                bonusValueImg.sprite = bonusValSprite[bonusV - 1];
            else
                bonusValueImg.sprite = bonusValSprite[0];

            UpdateWinNumber(winNum);
        }

        /// <summary>
        /// An empty string hides the result; otherwise the rank label and suit sprite come from
        /// GameFC's CardValueI and CardSuiteI.
        /// </summary>
        void UpdateWinNumber(string number)
        {
            Text rankTxt = resultObj.GetChild(0).GetComponent<Text>();
            Image suitImg = resultObj.GetChild(1).GetComponent<Image>();
            if (number != "")
            {
                rankTxt.text = gameS.CardValueI[int.Parse(Rank(number))];
                suitImg.sprite = gameS.CardSuiteI[int.Parse(Suit(number))];
                suitImg.enabled = true;
            }
            else
            {
                rankTxt.text = "";
                suitImg.enabled = false;
            }
        }

        void CentreWheelAnim(BonusType bonusT)
        {
            bonusType = bonusT;
            if (bonusT == BonusType.NO_BONUS)
                centerWheel.GetComponent<Animator>().Play("IdleSpin");
            else
                centerWheel.GetComponent<Animator>().Play("2xAnim");
        }

        void ResetWheelComponents()
        {
            highlight.ResetResult();

            LeanTween.cancel(bonusValueImg.gameObject);
            LeanTween.cancel(resultObj.gameObject);

            bonusValueImg.color = new Color(255, 255, 255, 255);
            bonusValueImg.transform.localPosition = new Vector3(0f, 0f, 0f);
            bonusValueImg.transform.localScale = new Vector3(1, 1, 1);
            bonusValueImg.gameObject.SetActive(false);

            resultObj.transform.localPosition = Vector3.zero;
            resultObj.transform.localScale = new Vector3(1, 1, 1);
            resultObj.gameObject.SetActive(false);

            UpdateWinNumber("");
        }

        /// <summary>
        /// Only BONUS_2 moves the result up to make room for the multiplier, shown when the game's
        /// bonusValue is above 1.
        /// </summary>
        void ShowBonusAfterSpin()
        {
            switch (bonusType)
            {
                case BonusType.NO_BONUS:
                case BonusType.BONUS_1:
                    bonusValueImg.gameObject.SetActive(false);
                    resultObj.transform.localPosition = Vector3.zero;
                    break;
                case BonusType.BONUS_2:
                    bonusValueImg.gameObject.SetActive(gameS.bonusValue > 1);
                    resultObj.transform.localPosition = new Vector3(0f, 10f, 0f);
                    break;
            }
            resultObj.gameObject.SetActive(true);
        }

        /// <summary>
        /// Called by InnerWheel_FC's animation event.
        /// </summary>
        public void ShowBonusOnSpin()
        {
            LeanTween.cancel(bonusValueImg.GetComponent<RectTransform>());
            LeanTween.cancel(resultObj.gameObject);

            bonusValueImg.gameObject.SetActive(true);

            if (bonusType == BonusType.BONUS_2)
            {
                LeanTween.scale(bonusValueImg.GetComponent<RectTransform>(), new Vector3(0.5f, 0.5f, 0.5f), 0.3f);
                LeanTween.moveLocal(bonusValueImg.gameObject, new Vector3(0f, -50f, 0f), 0.3f);
            }
        }

        /// <summary>
        /// After a bonus spin the result pulses and the multiplier fades in and out until the
        /// next ResetWheelComponents.
        /// </summary>
        public void ShowBonusOnReset()
        {
            if (bonusType != BonusType.NO_BONUS && prevBonusSpin)
            {
                bonusValueImg.gameObject.SetActive(gameS.bonusValue > 1);
                bonusValueImg.transform.localPosition = new Vector3(0f, 0f, 0f);
                resultObj.transform.localPosition = new Vector3(0f, 0f, 0f);
                bonusValueImg.color = new Color(255, 255, 255, 0);
                bonusValueImg.transform.localScale = new Vector3(1, 1, 1);

                LeanTween.cancel(bonusValueImg.GetComponent<RectTransform>());
                LeanTween.cancel(resultObj.gameObject);

                LeanTween.scale(resultObj.gameObject, new Vector3(0f, 0f, 0f), 1.0f).setLoopPingPong(int.MaxValue);
                LeanTween.alpha(bonusValueImg.GetComponent<RectTransform>(), 1f, 1f).setLoopPingPong(int.MaxValue);
            }
        }

        void OnSpinCompleteOuter(string winNumber)
        {
            outerStopped = true;
            if (innerStopped)
                SpinComplete();
        }

        void OnSpinCompleteInner(string winNumber)
        {
            innerStopped = true;
            if (outerStopped)
                SpinComplete();
        }

        /// <summary>
        /// Runs once both rings have stopped.
        /// </summary>
        void SpinComplete()
        {
            highlight.ShowResult(2, gameS.winNumer);
            highlight.PlayHighlightAnim();
            gameS.SpinComplete();
            ShowBonusAfterSpin();
            gameS.audioManager.StopWheelSpin();
        }
    }
}
