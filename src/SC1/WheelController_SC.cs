/*
 * Spins two Wheel_SC rings to a two-digit result and then displays it. The first digit drives the
 * outer ring and indexes cardValueI; the second drives the inner ring and indexes cardSuiteI.
 * StartSpin resets the display, starts the wheel sound and both rotations, and sets the bonus
 * image. When the inner ring reports completion, OnSpinCompleteInner highlights the result, calls
 * GameSC.SpinComplete, reveals the result and bonus, and stops the sound. SetWinPos jumps both
 * rings straight to a result instead. ResetWheelComponents runs at the start of Awake, Reset,
 * SetWinPos and StartSpin; it cancels LeanTween animations and hides the result and bonus image.
 */
using UnityEngine.UI;
using UnityEngine;

namespace SC1
{
    public class WheelController_SC : MonoBehaviour
    {

		/// <summary>
		/// Selects the centre animation and how the bonus image and result are shown after a spin,
		/// during it and on reset.
		/// </summary>
		public enum BonusType
		{
			NO_BONUS,
			BONUS_1,
			BONUS_2
		}

		public BonusType bonusType;

        /// <summary>
        /// Fetched from the parent hierarchy on every access.
        /// </summary>
        private GameSC gameS{
            get{
                return gameObject.GetComponentInParent<GameSC>();
            }
        }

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
		public Wheel_SC outerWheel;
		public Wheel_SC innerWheel;

		[Header("Highlights")]
		public Highlight_SC highlight;


        /// <summary>
        /// Records whether the last StartSpin was a bonus spin; only ShowBonusOnReset reads it.
        /// </summary>
        bool prevBonusSpin; 

        public void Reset(){
            outerWheel.Reset();
            innerWheel.Reset();
			highlight.ResetResult();

            ResetWheelComponents();
		}

		void Awake()
		{
            // Clearing first leaves these two handlers as the only subscribers.
            outerWheel.OnSpinComplete = null;
            innerWheel.OnSpinComplete = null;

            outerWheel.OnSpinComplete += OnSpinCompleteOuter;
            innerWheel.OnSpinComplete += OnSpinCompleteInner;

            ResetWheelComponents();
		}


        /// <summary>
        /// Sets both rings straight to a result without starting the wheel sound, centre animation
        /// or result display. For example, "37" sends "3" to the outer ring and "7" to the inner.
        /// winNum needs at least two characters, or Substring throws.
        /// </summary>
        internal void SetWinPos(string winNum){
            
            ResetWheelComponents();

            var outerResult = winNum.Substring(0, 1);
            var innerResult = winNum.Substring(1, 1);

            outerWheel.StartRotationImmediate(outerResult);
            innerWheel.StartRotationImmediate(innerResult);
        }

        internal void StartSpin(string winNum, bool bonusS, int bonusV){

            ResetWheelComponents();

            gameS.audioManager.StartWheelSpin();

            prevBonusSpin = bonusS;    
            var outerResult = winNum.Substring(0, 1);
			var innerResult = winNum.Substring(1, 1);

			outerWheel.StartRotation(outerResult);
			innerWheel.StartRotation(innerResult);

			// Plays the animation for the current bonusType field, which StartSpin itself does not
			// change.
			CentreWheelAnim(bonusType);

            // bonusV counts from 1: a bonus spin with bonusV 2 uses bonusValSprite[1], and a
            // non-bonus spin uses sprite 0.
            if(bonusS)
                bonusValueImg.sprite = bonusValSprite[bonusV - 1];
            else
				bonusValueImg.sprite = bonusValSprite[0];


            // The result stays hidden during the spin; its sprites are set now, so
            // ShowBonusAfterSpin only has to activate it.
            resultObj.gameObject.SetActive(false);
			UpdateWinNumber(winNum);
		}
        /// <summary>
        /// An empty string hides both result images. Otherwise both characters must be digits: "25"
        /// shows cardValueI[2] and cardSuiteI[5], and int.Parse throws on anything else.
        /// </summary>
        public void UpdateWinNumber(string number){
			if (number != ""){
            resultObj.GetChild(0).GetComponent<Image>().enabled = true;
			resultObj.GetChild(1).GetComponent<Image>().enabled = true;

                   
                var cardVal = int.Parse(number.Substring(0, 1));
				var cardSuite = int.Parse(number.Substring(1, 1));


                resultObj.GetChild(0).GetComponent<Image>().sprite = cardValueI[cardVal];
                resultObj.GetChild(1).GetComponent<Image>().sprite = cardSuiteI[cardSuite];

            }else{
                resultObj.GetChild(0).GetComponent<Image>().enabled = false;
                resultObj.GetChild(1).GetComponent<Image>().enabled = false;
            }

		}

		void CentreWheelAnim(BonusType bonusT)
		{
            bonusType = bonusT;
            if(bonusT == BonusType.NO_BONUS)
                centerWheel.GetComponent<Animator>().Play("IdleSpin");
            else
                centerWheel.GetComponent<Animator>().Play("2xAnim");
		}

        public void ResetWheelComponents(){
            highlight.ResetResult();

            // Stops any running LeanTween animations, including the repeating ones from
            // ShowBonusOnReset, before restoring position, scale and visibility.
            LeanTween.cancel(bonusValueImg.gameObject);
            LeanTween.cancel(resultObj.gameObject);

            bonusValueImg.color = new Color(255, 255, 255, 255);
            bonusValueImg.transform.localPosition = new Vector3(0f,0f,0f);
            bonusValueImg.transform.localScale = new Vector3(1,1,1);
            bonusValueImg.gameObject.SetActive(false);

            resultObj.transform.localPosition = Vector3.zero;
            resultObj.transform.localScale = new Vector3(1,1,1);
			resultObj.gameObject.SetActive(false);

            UpdateWinNumber("");
        }

        public void ShowBonusBeforeSpin(){}

        /// <summary>
        /// NO_BONUS and BONUS_1 behave the same. BONUS_2 shows the bonus image only when
        /// GameSC.bonusValue exceeds 1 and raises the result by 10 units.
        /// </summary>
        public void ShowBonusAfterSpin(){
            
            switch(bonusType){
                case BonusType.NO_BONUS:
                    bonusValueImg.gameObject.SetActive(false);
                    resultObj.transform.localPosition = Vector3.zero;
                    
                    break;
                case BonusType.BONUS_1:
                    bonusValueImg.gameObject.SetActive(false);
                    resultObj.transform.localPosition = Vector3.zero;

                    break;
                case BonusType.BONUS_2:
                    bonusValueImg.gameObject.SetActive(gameS.bonusValue > 1);
                    resultObj.transform.localPosition = new Vector3(0f,10f,0f);
                    break;
            }
            resultObj.gameObject.SetActive(true);
        }


        /// <summary>
        /// For BONUS_2, the bonus image shrinks to half size and moves down 50 units over 0.3
        /// seconds; other types just show it.
        /// </summary>
        public void ShowBonusOnSpin(){


			LeanTween.cancel(bonusValueImg.GetComponent<RectTransform>());
			LeanTween.cancel(resultObj.gameObject);

			bonusValueImg.gameObject.SetActive(true);
           
            switch (bonusType)
            {
                case BonusType.BONUS_2:
                    
                    LeanTween.scale(bonusValueImg.GetComponent<RectTransform>(),new Vector3(0.5f,0.5f,0.5f),0.3f);

                    LeanTween.moveLocal(bonusValueImg.gameObject, new Vector3(0f, -50f, 0f),0.3f);
                    break;

            }
               
        }

        public void ShowBonusOnReset(){
            switch (bonusType)
            {
                case BonusType.BONUS_1:
                case BonusType.BONUS_2:

                    // Runs only after a bonus spin. The result scales to zero and back while the
                    // bonus image fades in and out from alpha 0, each in 1-second legs repeated
                    // int.MaxValue times, until a reset cancels them.
                    if (prevBonusSpin)
                    {
                        bonusValueImg.gameObject.SetActive(gameS.bonusValue > 1);
                        bonusValueImg.transform.localPosition = new Vector3(0f, 0f, 0f);
                        resultObj.transform.localPosition = new Vector3(0f, 0f, 0f);
                        bonusValueImg.color = new Color(255, 255, 255, 0);
                        bonusValueImg.transform.localScale = new Vector3(1, 1, 1);

						LeanTween.cancel(bonusValueImg.GetComponent<RectTransform>());
						LeanTween.cancel(resultObj.gameObject);

						LeanTween.scale(resultObj.gameObject, new Vector3(0f,0f,0f), 1.0f).setLoopPingPong(int.MaxValue);
						LeanTween.alpha(bonusValueImg.GetComponent<RectTransform>(),1f,1f).setLoopPingPong(int.MaxValue);
                    }
                    break;
            }

        }

		/// <summary>
		/// Left empty, so only the inner ring's completion moves the game on.
		/// </summary>
		public void OnSpinCompleteOuter(string winNumber)
		{
		}

		public void OnSpinCompleteInner(string winNumber)
		{
			// Highlights the result, notifies GameSC, reveals the result and bonus, then stops the
			// wheel sound.
			highlight.ShowResult(2, winNumber);
			gameS.SpinComplete();
            ShowBonusAfterSpin();
            gameS.audioManager.StopWheelSpin();
		}
    }
}
