/*
 * Runs a tabbed info window with five panels: pay slip, history, result, rules and report. Each
 * tab click plays a sound and calls EnablePanel, which hides every panel and resets every tab
 * sprite before it shows the chosen one. The history and report tabs also send a web request, and
 * a coroutine waits for the reply. The coroutine parses the JSON with LitJson into
 * GameController.Instance.gameHistory or into reportHistory, then destroys the old list rows and
 * builds new ones from prefabs. Opening the window always lands on the history tab.
 */
using Aptitude;
using SFSLitJson;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class InfoPanel_SELNENOR : MonoBehaviour
{
    /// <summary>
    /// One value per tab; the switch in EnablePanel ties each value to its panel and its tab
    /// sprite.
    /// </summary>
    private enum PanelState
    {
        PAYSLIP,
        HISTORY,
        RESULT,
        RULES,
        REPORT
    }

    [Space]
    public Button closeBtn;

    [Header("Buttons")]
    public Button paySlipBtn;
    public Button historyBtn;
    public Button resultBtn;
    public Button rulesBtn;
    public Button reportBtn;

    /// <summary>
    /// History, report and rules have their own on and off sprites, while the pay slip and result
    /// tabs share enableBtnBg and disableBtnBg.
    /// </summary>
    [Header("Sprite")]
    public Sprite enableBtnBg;
    public Sprite disableBtnBg;
    public Sprite hisEnableBtnBg;
    public Sprite hisDisableBtnBg;
    public Sprite reportEnableBtnBg;
    public Sprite reportDisableBtnBg;
    public Sprite rulesEnableBtnBg;
    public Sprite rulesDisableBtnBg;

    [Header("Panels")]
    public GameObject paySlipPanel;
    public GameObject historyPanel;
    public GameObject resultPanel;
    public GameObject rulesPanel;
    public GameObject reportPanel;

    /// <summary>
    /// Each loading panel is turned on when its request starts and off when the reply fails or when
    /// the rows have been built.
    /// </summary>
    [Header("Loading panels")]
    public GameObject historyloadingpanel;
    public GameObject reportloadingpanel;

    [Header("Prefabs")]
    public GameObject historyPrefab;
    public GameObject resultPrefab;
    public GameObject reportPrefab;

    /// <summary>
    /// Each container's first child's first child is the content RectTransform: rows are parented
    /// to it, and its height is resized to fit them.
    /// </summary>
    [Header("Constants")]
    public GameObject gameHistoryCont;
    public GameObject resultCont;
    public GameObject reportCont;
    public Text playTotalT;
    public Text wonTotalT;
    public Text endPTotalT;
    /// <summary>
    /// Set in LoadData to the number of 200-entry pages in the reply's totalCount.
    /// </summary>
    public int totalPages = 0;
    public int currentpageNumber = 0;
    public int totalCurrentEntry = 0;
    public int currentOffset = 0;

    public Button reportViewBtn;
    public CalendarController reportCalender0;
    public CalendarController reportCalender1;

    /// <summary>
    /// Cleared and refilled with a single entry on each successful report reply.
    /// </summary>
    public List<GameUtil.ReportObject> reportHistory = new List<GameUtil.ReportObject>();

    /// <summary>
    /// Looked up on every access, so this window must sit under a GameSELNENOR object.
    /// </summary>
    GameSELNENOR gameS { get { return GetComponentInParent<GameSELNENOR>(); } }

    /// <summary>
    /// The five tab buttons lose their runtime listeners before the new ones are added, so a click
    /// runs only the handler set here. The view and close buttons are only added to.
    /// </summary>
    private void Awake()
    {
        paySlipBtn.onClick.RemoveAllListeners();
        historyBtn.onClick.RemoveAllListeners();
        resultBtn.onClick.RemoveAllListeners();
        rulesBtn.onClick.RemoveAllListeners();
        reportBtn.onClick.RemoveAllListeners();

        paySlipBtn.onClick.AddListener(OnPaySlipClicked);
        historyBtn.onClick.AddListener(OnHistoryClicked);
        resultBtn.onClick.AddListener(OnResultClicked);
        rulesBtn.onClick.AddListener(OnRuleClicked);
        reportBtn.onClick.AddListener(OnReportClicked);

        reportViewBtn.onClick.AddListener(OnViewReportPressed);

        // Closing hides the whole window; EnablePanel(false) skips the history fetch.
        closeBtn.onClick.AddListener(()=> { EnablePanel(false); });
    }

    void OnPaySlipClicked()
    {

        gameS.PlayMusic(GameUtil.Music.CHIPS);
        EnablePanel(PanelState.PAYSLIP, true);
    }
    void OnHistoryClicked()
    {
        gameS.PlayMusic(GameUtil.Music.CHIPS);
        EnablePanel(PanelState.HISTORY, true);

        historyloadingpanel.SetActive(true);

        // Both dates are local midnight today, given as milliseconds since 1970-01-01. One day
        // after the epoch gives "86400000"; the "####" format writes whole digits with no
        // separators.
        System.DateTime epochStart = new System.DateTime(1970, 1, 1);
        System.TimeSpan sinceEpoch = new System.DateTime(System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day) - epochStart;

        string fromDate = sinceEpoch.TotalMilliseconds.ToString("####");
        string toDate = sinceEpoch.TotalMilliseconds.ToString("####");
        Debug.Log(fromDate + " " + toDate);

        historyloadingpanel.SetActive(true);
        // The query holds the user name, this game's gameID and the two date values.
        string url = "https://games.example/Admin/api/gameHistory.php?username=" + GameController.Instance.userName + "&gameName=" + gameS.gameID + "&fromDate=" + fromDate + "&toDate=" + toDate;
        Debug.Log(url);

        // The WWW request starts when it is constructed; LoadData polls it once per frame until it
        // is done.
        WWW www = new WWW(url);
        StartCoroutine(LoadData(www));
        gameObject.SetActive(true);

    }
    void OnResultClicked()
    {
        gameS.PlayMusic(GameUtil.Music.CHIPS);
        EnablePanel(PanelState.RESULT, true);
    }
    void OnRuleClicked()
    {
        gameS.PlayMusic(GameUtil.Music.CHIPS);
        EnablePanel(PanelState.RULES, true);

    }
    void OnReportClicked()
    {
        gameS.PlayMusic(GameUtil.Music.CHIPS);
        EnablePanel(PanelState.REPORT, true);

        reportloadingpanel.SetActive(true);

        // Uses the same today-at-midnight millisecond value for both ends of the range, as the
        // history tab does.
        System.DateTime epochStart = new System.DateTime(1970, 1, 1);
        System.TimeSpan sinceEpoch = new System.DateTime(System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day) - epochStart;

        string fromDate = sinceEpoch.TotalMilliseconds.ToString("####");
        string toDate = sinceEpoch.TotalMilliseconds.ToString("####");
        WWW www = new WWW("https://games.example/Admin/api/playerGames.php?username=" + GameController.Instance.userName + "&fromDate=" + fromDate + "&toDate=" + toDate);
        StartCoroutine(LoadReportData(www));
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Sends the report request for the range picked in the two calendars, with their date strings
    /// as given. The view button stays disabled until LoadReportData ends, on both success and
    /// error.
    /// </summary>
    public void OnViewReportPressed()
    {
        gameS.PlayMusic(GameUtil.Music.INFO_BTN);

        reportViewBtn.interactable = false;

        // Hides the first child of each calendar before the request.
        reportCalender0.transform.GetChild(0).gameObject.SetActive(false);
        reportCalender1.transform.GetChild(0).gameObject.SetActive(false);

        string fromDate = reportCalender0.date;
        string toDate = reportCalender1.date;

        WWW www = new WWW("https://games.example/Admin/api/playerGames.php?username=" + GameController.Instance.userName + "&fromDate=" + fromDate + "&toDate=" + toDate);
        StartCoroutine(LoadReportData(www));
    }

    private void OnPrintReport()
    {

    }

    IEnumerator LoadReportData(WWW www)
    {
        Debug.Log(www.url);
        while (!www.isDone)
        {
            yield return null;
        }
        // On error the loading panel is hidden and the view button re-enabled, and the rows
        // already shown are left in place.
        if (!string.IsNullOrEmpty(www.error))
        {
            reportloadingpanel.SetActive(false);
            reportViewBtn.interactable = true;
            yield break;
        }

        // The reply is one object of totals, so a single ReportObject is built. It is dated with
        // today's "dd-MM-yyyy" whatever range was asked for. Each field is read as an int and
        // widened to double.
        JsonData reportListData = JsonMapper.ToObject(jsonData(www));

        reportHistory.Clear();

        {
            string date = System.DateTime.Now.ToString("dd-MM-yyyy");
            double playedChips = (int)reportListData["playedChips"];
            double winChips = (int)reportListData["winChips"];
            double claimedChips = (int)reportListData["claimedChips"];
            double unclaimedChips = (int)reportListData["unClaimedChips"];
            double stockezPoint = (int)reportListData["stokezPoints"];
            double ntpPoint = (int)reportListData["ntp"];
            reportHistory.Add(new GameUtil.ReportObject(date, playedChips, winChips, claimedChips, unclaimedChips, stockezPoint, ntpPoint));
        }

        PrepareReport();
        reportViewBtn.interactable = true;
    }
    private void PrepareReport()
    {
        ClearReportObjects(reportCont);
        PopulateReport(reportHistory);
    }
    /// <summary>
    /// Destroy takes effect at the end of the frame, so old rows still exist while the new ones are
    /// added.
    /// </summary>
    void ClearReportObjects(GameObject reportContainer)
    {
        foreach (Transform child in reportContainer.transform.GetChild(0).GetChild(0))
        {
            Destroy(child.gameObject);
        }
    }
    /// <summary>
    /// The content height is (prefab height + 10) times the number of rows: a 40-unit prefab and
    /// one report give 50. The width is kept from the content.
    /// </summary>
    private void PopulateReport(List<GameUtil.ReportObject> reportList)
    {
        Vector2 dimen = new Vector2(reportCont.transform.GetChild(0).GetChild(0).GetComponent<RectTransform>().sizeDelta.x,
            reportPrefab.GetComponent<RectTransform>().sizeDelta.y);
        Debug.Log("count: " + reportList.Count);
        reportCont.transform.GetChild(0).GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(dimen.x, (dimen.y + 10) * reportList.Count);
        foreach (GameUtil.ReportObject reportObj in reportList)
        {
            GameObject item = Instantiate(reportPrefab);
            item.transform.SetParent(reportCont.transform.GetChild(0).GetChild(0), false);
            item.GetComponent<ReportItem_SELNENOR>().UpdateReport(reportObj);
        }
        reportloadingpanel.SetActive(false);
    }

    IEnumerator LoadData(WWW www)
    {
        while (!www.isDone)
        {
            yield return null;
        }
        if (!string.IsNullOrEmpty(www.error))
        {
            historyloadingpanel.SetActive(false);
            yield break;
        }

        JsonData data = JsonMapper.ToObject(jsonData(www));
        // The shared history list is emptied only after a successful reply; on error the old rows
        // and list stay.
        GameController.Instance.gameHistory.Clear();

        totalCurrentEntry = 0;

        JsonData histList = data["data"];
        int totalCount = (int)data["totalCount"];
        totalPages = 0;

        Debug.Log(totalCount + " total entrys");

        // Works out the page count by rounding up: 450 entries gives 3 pages (250, then 50 left
        // over), 400 gives 2 and 0 gives 0.
        while (totalCount > 200)
        {
            totalPages++;
            totalCount -= 200;
        }

        if (totalCount > 0)
            totalPages++;

        for (int i = 0; i < histList.Count; i++)
        {
            int playedChips = (int)histList[i]["playedChips"];
            int winChips = (int)histList[i]["winChips"];
            int gameId = (int)histList[i]["gameId"];
            int bonusSpinValue = (int)histList[i]["bonusSpinVal"];
            string luckyNo = (string)histList[i]["luckyNo"];

            List<GameUtil.Bets> singleBets = new List<GameUtil.Bets>();
            List<GameUtil.Bets> doubleBets = new List<GameUtil.Bets>();
            List<GameUtil.Bets> tripleBets = new List<GameUtil.Bets>();

            // Inserts "AB" at the middle of the game id, with the shorter half first: 12345
            // becomes "12AB345".
            string Id = gameId.ToString();

            int pos = Id.Length / 2;

            string firstHalf = Id.Substring(0, pos);
            string secondHalf = Id.Substring(pos, Id.Length - pos);

            Id = firstHalf + "AB" + secondHalf;

            // Splits the bets by seat string length into single (1), double (2) and triple (3)
            // lists. A seat of any other length is dropped. Prize is read as an int and stored as
            // double.
            for (int j = 0; j < histList[i]["bets"].Count; j++)
            {
                string seatNo = (string)histList[i]["bets"][j]["seatNo"];
                int chips = (int)histList[i]["bets"][j]["chips"];
                double prize = (int)histList[i]["bets"][j]["prize"];

                GameUtil.Bets bet = new GameUtil.Bets(seatNo, chips, prize);
                if (seatNo.Length == 1)
                    singleBets.Add(bet);
                else if (seatNo.Length == 2)
                    doubleBets.Add(bet);
                else if (seatNo.Length == 3)
                    tripleBets.Add(bet);
            }

            // Each list is sorted by its seat string, so within the double list "09" comes before
            // "10".
            singleBets.Sort(delegate (GameUtil.Bets x, GameUtil.Bets y)
            {
                return x.seatNo.CompareTo(y.seatNo);
            });
            doubleBets.Sort(delegate (GameUtil.Bets x, GameUtil.Bets y)
            {
                return x.seatNo.CompareTo(y.seatNo);
            });
            tripleBets.Sort(delegate (GameUtil.Bets x, GameUtil.Bets y)
            {
                return x.seatNo.CompareTo(y.seatNo);
            });
            List<GameUtil.GroupBets> groupBet_List = new List<GameUtil.GroupBets>();

            // Group bets are kept in reply order, with their group, seat, chips and prize.
            for (int j = 0; j < histList[i]["groupBets"].Count; j++)
            {
                string row_Column = (string)histList[i]["groupBets"][j]["group"];
                string seatNo = (string)histList[i]["groupBets"][j]["seatNo"];
                int chips = (int)histList[i]["groupBets"][j]["chips"];
                double prize = (int)histList[i]["groupBets"][j]["prize"];

                GameUtil.GroupBets bet = new GameUtil.GroupBets(row_Column, seatNo, chips, prize);
                groupBet_List.Add(bet);
               
            }

            // Appended to the shared GameController.Instance.gameHistory, which PrepareGameHistory
            // then renders.
            GameUtil.GameHistory history = new GameUtil.GameHistory(playedChips, winChips, Id, bonusSpinValue, luckyNo, singleBets, doubleBets, tripleBets, groupBet_List);
            GameController.Instance.gameHistory.Add(history);
        }
        
        PrepareGameHistory();
    }
    void PrepareGameHistory()
    {
        ClearGameHistory(gameHistoryCont);
        PopulateGameHistory(GameController.Instance.gameHistory);
    }
    void ClearGameHistory(GameObject gameHistoryContainer)
    {
        foreach (Transform child in gameHistoryContainer.transform.GetChild(0).GetChild(0))
        {
            Destroy(child.gameObject);
        }
    }
    /// <summary>
    /// Builds one row per history entry and sums three totals. With entries (played 100, won 30)
    /// and (played 50, won 80), the totals are 150 played, 110 won and a balance of 40 (70 + -30).
    /// </summary>
    private void PopulateGameHistory(List<GameUtil.GameHistory> gameHistoryList)
    {
        int counter = 0;
        int playedChips = 0;
        int winChips = 0;
        int winChipBalance = 0;
        Vector2 dimen = new Vector2(
            gameHistoryCont.transform.GetChild(0).GetChild(0).
            GetComponent<RectTransform>().sizeDelta.x, 50);
        Debug.Log("count: " + gameHistoryList.Count);
        // The content height assumes 50-unit rows with a 10-unit gap: 3 entries give 180.
        gameHistoryCont.transform.GetChild(0).GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(dimen.x, dimen.y * gameHistoryList.Count + gameHistoryList.Count * 10);
        foreach (GameUtil.GameHistory gameHistory in gameHistoryList)
        {
            GameObject item = Instantiate(historyPrefab);
            item.transform.SetParent(gameHistoryCont.transform.GetChild(0).GetChild(0), false);
            item.GetComponent<HistoryItem_SELNENOR>().UpdateHistory(counter + 1, gameHistory);
            int temp_playedChips = gameHistory.playedChips;
            int temp_winChips = gameHistory.winChips;
            playedChips += temp_playedChips;
            winChips += temp_winChips;
            int temp_winChipBalance = temp_playedChips - temp_winChips;
            winChipBalance += temp_winChipBalance;

            item.name = counter + "H";
            item.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
            // Places each row by hand at x 50, one row height plus 10 below the row before it. Row
            // 0 sits at y 0, and with 50-unit rows, row 2 sits at y -120.
            item.transform.localPosition = new Vector3(50, -(counter * item.GetComponent<RectTransform>().sizeDelta.y + (counter * 10)), 0);
            counter++;
        }
        // The total labels are optional; an unassigned one is skipped.
        if (playTotalT)
        {
            playTotalT.text = playedChips.ToString();
        }
        if (wonTotalT)
        {
            wonTotalT.text = winChips.ToString();
        }
        if (endPTotalT)
        {
            endPTotalT.text = winChipBalance.ToString();
        }
        historyloadingpanel.SetActive(false);
    }

    /// <summary>
    /// Returns the reply text once the request is done, or the literal "not loaded" otherwise. Both
    /// callers wait for isDone first.
    /// </summary>
    string jsonData(WWW www)
    {
        if (www.isDone)
            return www.text;

        return "not loaded";
    }
    /// <summary>
    /// Hides all five panels and sets every tab to its off sprite, then shows the chosen panel as
    /// enable says. With enable false, all panels stay hidden but the chosen tab still gets its on
    /// sprite.
    /// </summary>
    void EnablePanel(PanelState panelState, bool enable)
    {
        paySlipPanel.SetActive(false);
        historyPanel.SetActive(false);
        resultPanel.SetActive(false);
        rulesPanel.SetActive(false);
        reportPanel.SetActive(false);

        paySlipBtn.image.sprite = disableBtnBg;
        historyBtn.image.sprite = hisDisableBtnBg;
        resultBtn.image.sprite = disableBtnBg;
        rulesBtn.image.sprite = rulesDisableBtnBg;
        reportBtn.image.sprite = reportDisableBtnBg;
        switch (panelState)
        {
            case PanelState.PAYSLIP:
                paySlipPanel.SetActive(enable);
                paySlipBtn.image.sprite = enableBtnBg;
                break;
            case PanelState.HISTORY:
                historyPanel.SetActive(enable);
                historyBtn.image.sprite = hisEnableBtnBg;
                break;
            case PanelState.RESULT:
                resultPanel.SetActive(enable);
                resultBtn.image.sprite = enableBtnBg;
                break;
            case PanelState.RULES:
                rulesPanel.SetActive(enable);
                rulesBtn.image.sprite = rulesEnableBtnBg;
                break;
            case PanelState.REPORT:
                reportPanel.SetActive(enable);
                reportBtn.image.sprite = reportEnableBtnBg;
                break;
        }
    }

    /// <summary>
    /// Showing the window always opens the history tab and starts a fresh history request.
    /// </summary>
    internal void EnablePanel(bool enable)
    {
        gameObject.SetActive(enable);

        if (enable)
        {
            OnHistoryClicked();
        }
    }
}
