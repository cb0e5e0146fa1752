/*
 * Runs the three bet trays (single, double, triple) of a betting table UI. It slides each tray's
 * button container in and out with LeanTween, swaps the arrow sprites, and hides or shows the
 * other trays' bet buttons while a tray is open. It also adds up the chip values held by the
 * Button_TC objects under the game's containers into single, double and triple in-play totals, and
 * sends those totals and win amounts to the ButtonTray_TC displays. The GameTC in the parent
 * supplies the containers, the seat bet dictionary and the sounds. Start gathers the buttons
 * before Inplay sums their values.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class ButtonControl_TC : MonoBehaviour
{
    [Header("Trans positions")]
    public Transform[] startPos = new Transform[3];
    public Transform[] endPos = new Transform[3];
    public Transform defaultLeftPos;
    [Header("BetButton Container")]
    public GameObject[] singleBetClose = new GameObject[2];
    public GameObject doubleBetClose;
    /// <summary>
    /// Entries 1 and 2 are hidden while a lower tray is open and shown again once it has closed.
    /// </summary>
    public GameObject[] BetButtons = new GameObject[3];
    public Image[] BetTrayArrows = new Image[3];
    public Sprite open, close;

    [Header("Bet Tray Ui Components")]
    public ButtonTray_TC single;
    public ButtonTray_TC[] doubles = new ButtonTray_TC[2];
    public ButtonTray_TC[] triple = new ButtonTray_TC[3];
    /// <summary>
    /// These record the tray treated as open: its container, its closed position and its ID.
    /// </summary>
    private GameObject lastCurrentObj;
    Transform lastpos;
    int lastButtonID;
    bool isTrayOpen;
    /// <summary>
    /// One pending setActive coroutine per tray ID, kept so that a later open or close of that tray
    /// can stop it.
    /// </summary>
    Coroutine[] setActiveCo = new Coroutine[3];
    public int singleInPlay;
    public int doubleInplay;
    public int tripleInplay;
    int s, d, t;
    [HideInInspector]
    public Button_TC[] singleButtons;
    [HideInInspector]
    public Button_TC[] doublebuttons;
    [HideInInspector]
    public List<Button_TC> TripleButtons = new List<Button_TC>();

    /// <summary>
    /// Looked up with GetComponentInParent on every access, not cached.
    /// </summary>
    private GameTC gameS
    {
        get { return GetComponentInParent<GameTC>(); }
    }

    #region Reset The Inplay Area and Wining Area
    /// <summary>
    /// For seats 1 to 3, Inplay is called with a zero bet so that the totals are worked out again,
    /// and the win text is set to "0" before every win highlight is hidden.
    /// </summary>
    public void ResetInplayBets()
    {
        singleInPlay = 0; doubleInplay = 0; tripleInplay = 0;
        HighLightValueCheck();
        for (int i = 1; i < 4; i++)
        {
            Inplay(i, 0, false);
            UpdateWinText(i, "0");
        }
        EnableWinHightLight(false);
    }

    /// <summary>
    /// Seat 1 returns the single total, seat 2 the double total, and any other value the triple
    /// total.
    /// </summary>
    public int CurrentInpayReset(int seat)
    {

        if (seat == 1) return singleInPlay;
        else if (seat == 2) return doubleInplay;
        else return tripleInplay;
    }

    public void ResetSingleTray(int seat)
    {
        if (seat == 1) singleInPlay = 0;
        else if (seat == 2) doubleInplay = 0;
        else tripleInplay = 0;
        HighLightValueCheck();
        Inplay(seat, 0, false);
    }

    #endregion

    #region HighLight Enabling and Disbaling on Reset
    /// <summary>
    /// A tray's play highlight is on whenever its total is not zero. All double trays share one
    /// total, and so do all triple trays.
    /// </summary>
    public void HighLightValueCheck()
    {
        if (singleInPlay == 0) enablehightLight(single, false);
        else enablehightLight(single, true);

        for (int i = 0; i < doubles.Length; i++)
        {
            if (doubleInplay == 0) enablehightLight(doubles[i], false);
            else enablehightLight(doubles[i], true);
        }
        for (int i = 0; i < triple.Length; i++)
        {
            if (tripleInplay == 0) enablehightLight(triple[i], false);
            else enablehightLight(triple[i], true);
        }

    }
    #endregion

    /// <summary>
    /// A win string that is not a number parses to 0, so the text is still shown but no highlight
    /// is turned on. For doubles and triples, only tray 0 gets the highlight and the "Win"
    /// animation. Any len other than 1 or 2 counts as triple.
    /// </summary>
    public void UpdateWinText(int len, string win)
    {
        int value;
        int.TryParse(win, out value);
        if (len == 1)
        {
            single.UpdateWin(win);
            if (value > 0)
            {
                single.EnableWinHightlight(true);
                single.GetComponent<Animator>().Play("Win");
            }
        }
        else if (len == 2)
        {
            for (int i = 0; i < doubles.Length; i++)
            {
                doubles[i].UpdateWin(win);
            }
            if (value > 0)
            {
                doubles[0].EnableWinHightlight(true);
                doubles[0].GetComponent<Animator>().Play("Win");
            }
        }
        else
        {
            for (int i = 0; i < triple.Length; i++)
            {
                triple[i].UpdateWin(win);
            }
            if (value > 0)
            {
                triple[0].EnableWinHightlight(true);
                triple[0].GetComponent<Animator>().Play("Win");
            }
        }
    }

    #region Inplay

    /// <summary>
    /// Every seatBetDict value is added to the total matching its key length and to curbet.
    /// Example: {"5":10, "12":20} with curbet 0 gives curbet 30. If curbet ends at 0, only the
    /// given seat's total is zeroed and shown unhighlighted. Otherwise all three totals are
    /// replaced by the sums of the buttons' betButtonValue.
    /// </summary>
    public void Inplay(int seat, int curbet, bool enable)
    {
        foreach (var bet in gameS.seatBetDict)
        {

            if (bet.Key.Length == 1) singleInPlay += bet.Value;
            if (bet.Key.Length == 2) doubleInplay += bet.Value;
            if (bet.Key.Length == 3) tripleInplay += bet.Value;
            curbet += bet.Value;
        }
        if (curbet == 0)
        {
            if (seat == 1)
            {
                singleInPlay = 0;
                SingleTextUpdate(false);
            }
            else if (seat == 2)
            {
                doubleInplay = 0;
                DoubleTextUpdate(false);
            }
            else if (seat == 3)
            {
                tripleInplay = 0;
                TripleTextUpdate(false);
            }
        }
        else
        {
            // Buttons gathered before the game was initialised again are destroyed by now: gather the new ones.
            if (!singleButtons[0])
                BetButtonChipValues();
            singleInPlay = singleInplayValue();
            doubleInplay = doubleInplayValue();
            tripleInplay = tripleInplayValue();
            if (singleInPlay > 0) SingleTextUpdate(true);
            else SingleTextUpdate(false);
            if (doubleInplay > 0) DoubleTextUpdate(true);
            else DoubleTextUpdate(false);
            if (tripleInplay > 0) TripleTextUpdate(true);
            else TripleTextUpdate(false);
            HighLightValueCheck();
        }
    }
    #endregion

    /// <summary>
    /// Hides the win highlights and sets the play highlights from the zero totals before the first
    /// frame.
    /// </summary>
    void Awake()
    {
        EnableWinHightLight(false);
        HighLightValueCheck();
    }

    // Start is called before the first frame update
    void Start()
    {

        // All three containers start parked at defaultLeftPos with the open arrow shown.
        for (int i = 0; i < 3; i++)
        {
            currentBC(i).transform.position = defaultLeftPos.position;
            BetTrayArrows[i].sprite = open;
        }

        BetButtonChipValues();
    }

    void BetButtonChipValues()
    {
        // Without the true argument, GetComponentsInChildren finds only active buttons. The triple
        // tabs pass true so that buttons on inactive tabs are included.
        singleButtons = gameS.singleBtnContainer.GetComponentsInChildren<Button_TC>();
        doublebuttons = gameS.doubleBtnContainer.GetComponentsInChildren<Button_TC>();
        // Triple buttons are gathered from tabs 0 to 9, into an emptied list, so gathering again
        // counts each button once.
        TripleButtons.Clear();
        for (int i = 0; i < 10; i++)
        {
            Button_TC[] tripleButtons = gameS.tripleTabManager.GetTabById(i).gameObject.GetComponentsInChildren<Button_TC>(true);
            foreach (var button in tripleButtons)
            {
                TripleButtons.Add(button);
            }
        }
    }
    /// <summary>
    /// Sums betButtonValue over the gathered single buttons; the two methods below do the same for
    /// the doubles and the triples.
    /// </summary>
    int singleInplayValue()
    {
        int singlevalue = 0;
        for (int i = 0; i < singleButtons.Length; i++)
        {
            singlevalue += singleButtons[i].betButtonValue;
        }
        return singlevalue;
    }
    int doubleInplayValue()
    {
        int doublevalue = 0;
        for (int i = 0; i < doublebuttons.Length; i++)
        {
            doublevalue += doublebuttons[i].betButtonValue;
        }
        return doublevalue;
    }
    int tripleInplayValue()
    {
        int tripleValue = 0;
        for (int i = 0; i < TripleButtons.Count; i++)
        {
            tripleValue += TripleButtons[i].betButtonValue;
        }
        return tripleValue;
    }
    /// <summary>
    /// ID 0 gives the parent of the single container, ID 1 the parent of the double container, and
    /// any other ID the triple container. These are the objects that get moved.
    /// </summary>
    GameObject currentBC(int ID)
    {
        GameObject container = null;
        if (ID == 0) container = gameS.singleBtnContainer.transform.parent.gameObject;
        else if (ID == 1) container = gameS.doubleBtnContainer.transform.parent.gameObject;
        else container = gameS.tripleTabManager.tripleContainer.gameObject;
        return container;
    }

    #region Hightlights Comparision 
    /// <summary>
    /// Writes the current total into the tray's text and sets its play highlight to the given
    /// state. The double and triple versions below apply this to every tray in their array.
    /// </summary>
    public void SingleTextUpdate(bool enable)
    {
        single.UpdatePlay(singleInPlay.ToString());
        single.EnablePlayHightlight(enable);
    }
    public void DoubleTextUpdate(bool enable)
    {
        for (int i = 0; i < doubles.Length; i++)
        {
            doubles[i].UpdatePlay(doubleInplay.ToString());
            doubles[i].EnablePlayHightlight(enable);
        }
    }
    public void TripleTextUpdate(bool enable)
    {
        for (int i = 0; i < triple.Length; i++)
        {
            triple[i].UpdatePlay(tripleInplay.ToString());
            triple[i].EnablePlayHightlight(enable);
        }
    }
    #endregion

    public void enablehightLight(ButtonTray_TC tray, bool enable)
    {
        tray.EnablePlayHightlight(enable);
    }

    public void EnableWinHightLight(bool enable)
    {
        single.winHightlight.SetActive(enable);
        for (int i = 0; i < doubles.Length; i++)
        {
            doubles[i].winHightlight.SetActive(enable);
        }
        for (int i = 0; i < triple.Length; i++)
        {
            triple[i].winHightlight.SetActive(enable);
        }

    }

    /// <summary>
    /// Opening the single tray shows both single covers and hides bet buttons 1 and 2. Opening the
    /// double tray shows its cover and hides button 2. ID 2 changes nothing. buttonActivateC undoes
    /// each case.
    /// </summary>
    public void buttonActivateO(int ID)
    {
        if (ID == 0)
        {
            singleBetClose[0].SetActive(true);
            singleBetClose[1].SetActive(true);
            BetButtons[1].SetActive(false);
            BetButtons[2].SetActive(false);
        }
        else if (ID == 1)
        {
            doubleBetClose.SetActive(true);
            BetButtons[2].SetActive(false);
        }
    }

    public void buttonActivateC(int ID)
    {
        if (ID == 0)
        {
            BetButtons[1].SetActive(true);
            BetButtons[2].SetActive(true);
            singleBetClose[0].SetActive(false);
            singleBetClose[1].SetActive(false);
        }
        else if (ID == 1)
        {
            BetButtons[2].SetActive(true);
            doubleBetClose.SetActive(false);
        }
    }

    /// <summary>
    /// Method activate and deactivate the current bet container object like single,double and triple bet container
    /// </summary>
    /// <param name="buttonID">current ID of the bet container</param>
    public void ButtonContainersOpen(int buttonID)
    {
        gameS.PlayMusic(GameUtil.Music.CHIPS);
        // If a different tray is open, the old one closes in a coroutine and the new one opens a
        // second later, while the record is switched to the new tray at once. Clicking the open
        // tray closes it.
        if (lastCurrentObj != null && isTrayOpen)
        {
            if (lastButtonID != buttonID)
            {
                StartCoroutine(CloseActiveTray(buttonID));
                lastCurrentObj = currentBC(buttonID);
                lastpos = startPos[buttonID];
                lastButtonID = buttonID;
            }
            else
            {
                CloseTray(buttonID);
            }
        }
        else
        {
            // No open tray is recorded, so the record is set to this tray before it opens or
            // closes.
            lastCurrentObj = currentBC(buttonID);
            lastpos = startPos[buttonID];
            lastButtonID = buttonID;
            if (isTrayOpen) CloseTray(buttonID);
            else OpenTray(buttonID);
        }
    }

    /// <summary>
    /// When active is true, waits half a second before opening. When it is false, closes at once,
    /// but only if a tray is open.
    /// </summary>
    IEnumerator turnButtonOn(int buttonID, bool active)
    {
        if (active)
        {
            yield return new WaitForSeconds(0.5f);
            OpenTray(buttonID);
        }
        else
        {
            if (isTrayOpen)
                CloseTray(buttonID);
        }
    }

    IEnumerator CloseActiveTray(int buttonID)
    {
        // Each tray's setActive is kept, so a later open or close of that tray can stop it.
        if (setActiveCo[lastButtonID] != null) StopCoroutine(setActiveCo[lastButtonID]);
        LeanTween.cancel(lastCurrentObj);
        // Uses the Transform overload, so the tray moves to lastpos, the closed position of the
        // old tray.
        LeanTween.move(lastCurrentObj, lastpos, 0.5f);
        setActiveCo[lastButtonID] = StartCoroutine(setActive(lastCurrentObj, false, lastButtonID));
        BetTrayArrows[lastButtonID].sprite = open;
        // The one-second wait is longer than the 0.5 s slide, so the old tray finishes before the
        // new one opens. isTrayOpen stays true during the wait.
        yield return new WaitForSeconds(1f);
        OpenTray(buttonID);
    }

    /// <summary>
    /// Slides the tray back to startPos over 0.5 s. setActive then parks it and restores the bet
    /// buttons. The record is cleared, with lastButtonID reset to 0.
    /// </summary>
    private void CloseTray(int buttonID)
    {
        if (setActiveCo[buttonID] != null) StopCoroutine(setActiveCo[buttonID]);
        LeanTween.cancel(currentBC(buttonID).GetComponent<RectTransform>());
        LeanTween.move(currentBC(buttonID), startPos[buttonID].position, 0.5f);
        setActiveCo[buttonID] = StartCoroutine(setActive(currentBC(buttonID), false, buttonID));
        BetTrayArrows[buttonID].sprite = open;
        isTrayOpen = false;
        lastCurrentObj = null;
        lastpos = null;
        lastButtonID = 0;
    }

    /// <summary>
    /// After the first CloseTray, isTrayOpen is false, so the remaining loop passes do nothing.
    /// </summary>
    public void CloseActiveTrays()
    {
        for (int i = 0; i < 3; i++)
        {
            if (isTrayOpen)
            {

                CloseTray(lastButtonID);
                BetTrayArrows[lastButtonID].sprite = open;
            }
        }

    }

    /// <summary>
    /// A pending setActive is stopped first so it cannot park this tray mid-slide. The tray then
    /// jumps to startPos and slides to endPos over 0.5 s.
    /// </summary>
    private void OpenTray(int buttonID)
    {
        if (setActiveCo[buttonID] != null) StopCoroutine(setActiveCo[buttonID]);
        LeanTween.cancel(currentBC(buttonID));
        BetTrayArrows[buttonID].sprite = close;
        buttonActivateO(buttonID);
        currentBC(buttonID).transform.position = startPos[buttonID].position;
        LeanTween.move(currentBC(buttonID), endPos[buttonID].position, 0.5f);
        isTrayOpen = true;
    }

    /// <summary>
    /// Checks each fixed update until the tray's tween ends, then restores the bet buttons and
    /// moves the tray to defaultLeftPos.
    /// </summary>
    IEnumerator setActive(GameObject tray, bool active, int ID)
    {

        while (LeanTween.isTweening(tray))
        {
            yield return new WaitForFixedUpdate();
        }
        buttonActivateC(ID);
        tray.transform.position = defaultLeftPos.position;
    }

    /// <summary>
    /// Cancels every active LeanTween tween, not just those of the trays.
    /// </summary>
    private void CancelTwean()
    {
        LeanTween.cancelAll();
    }
}
