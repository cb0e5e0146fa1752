/*
 * Runs a tabbed info window with history, result, rules and report tabs, switching panels and tab
 * sprites through EnablePanel. The history and report tabs send GET requests to a web API with the
 * user name and a date range, then poll each request in a coroutine until it is done. History
 * replies are parsed into GameHistory entries, stored in the shared
 * GameController.Instance.gameHistory list, and drawn as rows with running totals; a report reply
 * becomes a single ReportObject drawn as one row. Opening through EnablePanel(true) always lands
 * on the history tab and starts a history request, and closing deactivates the whole object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using SFSLitJson;
using Aptitude;

public class InfoPanel_STW : MonoBehaviour
{
    [Space]
    public Button closeBtn;

    [Header("Buttons")]
    public Button historyBtn;
    public Button resultBtn;
    public Button rulesBtn, reportBtn;

    [Header("Sprite")]
    public Sprite enableBtnBg;
    public Sprite disableBtnBg;

    [Header("Panels")]
    public GameObject historyPanel;
    public GameObject resultPanel;
    public GameObject rulesPanel, reportPanel;

    [Header("Loading panels")]
    public GameObject historyloadingpanel;
    public GameObject reportloadingpanel;
    [Header("Prefabs")]
    public GameObject historyPrefab;
    public GameObject resultPrefab, reportPrefab;

    [Header("Constants")]
    public GameObject gameHistoryCont;
    public GameObject resultCont, reportCont;
    public Text playTotalT, wonTotalT, endPTotalT;
    /// <summary>
    /// Count of 200-entry pages for the reply's totalCount, recomputed on each history load.
    /// </summary>
    public int totalPages;
    public int currentpageNumber = 0;

    /// <summary>
    /// Cleared and refilled on every report reply; each load adds exactly one entry.
    /// </summary>
    public List<GameUtil.ReportObject> reportHistory = new List<GameUtil.ReportObject>();

    public int totalCurrentEntry;
    public int currentOffset;

    public Button reportViewBtn;
    public CalendarController reportCalender0, reportCalender1;


    enum PanelState {
        HISTORY,
        RESULT,
        RULES,
        REPORT
    }

    /// <summary>
    /// Searches this object and its parents for GameSTW on every access; it supplies the sound
    /// calls and the gameID used in the history query.
    /// </summary>
    GameSTW gameS
    {
        get
        {
            return GetComponentInParent<GameSTW>();
        }
    }
    /// <summary>
    /// The four tab buttons are cleared first so each keeps only the handler added here; the view
    /// and close buttons are added to without clearing.
    /// </summary>
    private void Awake()
    {
        this.historyBtn.onClick.RemoveAllListeners();
        this.resultBtn.onClick.RemoveAllListeners();
        this.rulesBtn.onClick.RemoveAllListeners();
        this.reportBtn.onClick.RemoveAllListeners();

        this.historyBtn.onClick.AddListener(OnHistoryClicked);
        this.resultBtn.onClick.AddListener(OnResultClicked);
        this.rulesBtn.onClick.AddListener(OnRuleClicked);
        this.reportBtn.onClick.AddListener(OnReportClicked);
        this.reportViewBtn.onClick.AddListener(OnViewReportPressed);

        // Closing deactivates this object, which in Unity also stops any load coroutine still
        // running on it.
        closeBtn.onClick.AddListener(() =>
        {
            EnablePanel(false);
        });

    }

    private void OnHistoryClicked()
    {
        gameS.PlayMusic(GameUtil.Music.CHIPS);

        // History tab is shown before the request starts so the loading panel appears over it.
        EnablePanel(PanelState.HISTORY, true);
        historyloadingpanel.SetActive(true);

        // Both dates become milliseconds from this base to today's local midnight, so the range
        // starts and ends at the same value; e.g. one full day past the base gives 86400000.
        DateTime baseDate = new DateTime(1970, 1, 1);

        // ... Get the current time.
        var today = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);

        TimeSpan timeSinceBase = today - baseDate;

        // The "####" format writes the millisecond count as a whole number with no decimals or
        // grouping.
        String fromDate = timeSinceBase.TotalMilliseconds.ToString("####");
        String toDate = timeSinceBase.TotalMilliseconds.ToString("####");
        Debug.Log(fromDate + " " + toDate);

        historyloadingpanel.SetActive(true);

        // The query carries the user name, this game's gameID and the date pair; the reply is
        // handled by LoadData.
        string url =
       "https://games-portal.example/Admin/api/gameHistory.php?" +
       "username=" + Aptitude.GameController.Instance.userName
       + "&gameName=" + gameS.gameID + "&fromDate=" + fromDate + "&toDate=" + toDate;

        Debug.Log(url);
        WWW www = new WWW(url);
        StartCoroutine(LoadData(www));


        // When reached through EnablePanel(true) the object is already active, so this only
        // matters for a direct tab click.
        gameObject.SetActive(true);

    }

    private void OnResultClicked()
    {
        gameS.PlayMusic(GameUtil.Music.CHIPS);

        EnablePanel(PanelState.RESULT, true);
    }

    private void OnRuleClicked()
    {
        gameS.PlayMusic(GameUtil.Music.CHIPS);

        EnablePanel(PanelState.RULES, true);
    }

    /// <summary>
    /// Same flow as the history tab but against the player-games endpoint, with no game name, and
    /// the reply goes to LoadReportData.
    /// </summary>
    private void OnReportClicked()
    {
        gameS.PlayMusic(GameUtil.Music.CHIPS);

        EnablePanel(PanelState.REPORT, true);
        reportloadingpanel.SetActive(true);

        DateTime baseDate = new DateTime(1970, 1, 1);

        // ... Get the current time.
        var today = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);

        TimeSpan timeSinceBase = today - baseDate;

        String fromDate = timeSinceBase.TotalMilliseconds.ToString("####");
        String toDate = timeSinceBase.TotalMilliseconds.ToString("####");

        string url = "https://games-portal.example/Admin/api/playerGames.php?username="
            + Aptitude.GameController.Instance.userName + "&fromDate=" + fromDate + "&toDate=" + toDate;
        WWW www = new WWW(url);
        StartCoroutine(LoadReportData(www));

        gameObject.SetActive(true);
    }

    /// <summary>
    /// Requests a report for the range picked in the two calendars, sending their date strings as
    /// they are rather than as millisecond counts.
    /// </summary>
    public void OnViewReportPressed()
    {
        gameS.PlayMusic(GameUtil.Music.INFO_BTN);
        // Stays disabled until LoadReportData finishes; both its error and success paths turn it
        // back on.
        reportViewBtn.interactable = false;

        // Hides the first child of each calendar object before the request goes out.
        reportCalender0.transform.GetChild(0).gameObject.SetActive(false);
        reportCalender1.transform.GetChild(0).gameObject.SetActive(false);

        String fromDate = reportCalender0.date;
        String toDate = reportCalender1.date;

        string url = "https://games-portal.example/Admin/api/playerGames.php?username="
            + Aptitude.GameController.Instance.userName + "&fromDate=" + fromDate + "&toDate=" + toDate;
        WWW www = new WWW(url);
        StartCoroutine(LoadReportData(www));

    }

    private void OnPrintReport()
    {
    }

    IEnumerator LoadReportData(WWW www)
    {
        Debug.Log(www.url);

        // Polls once per frame until the request completes, so the reply is read only after isDone
        // is true.
        while (!www.isDone)
        {
            yield return null;
        }
        // On a failed request the loading panel is hidden and the view button re-enabled, leaving
        // the previous report rows in place.
        if (!string.IsNullOrEmpty(www.error))
        {
            reportloadingpanel.SetActive(false);
            reportViewBtn.interactable = true;
            yield break;
        }
        string jsonText = jsonData(www);
        JsonData jsobj = JsonMapper.ToObject(jsonText);

        reportHistory.Clear();


        // The row is stamped with today's local date as dd-MM-yyyy, whatever range was requested.
        string timestamp = DateTime.Now.ToString("dd-MM-yyyy");
        // Each field is read as a JSON integer and widened to double; all six must be present in
        // the reply.
        double playedPoint = (int)jsobj["playedChips"];
        double wonPoint = (int)jsobj["winChips"];
        double claimedPoint = (int)jsobj["claimedChips"];
        double unclaimedPoint = (int)jsobj["unClaimedChips"];
        double endPoint = (int)jsobj["stokezPoints"];
        double ntpPoint = (int)jsobj["ntp"];

        // The totals form one entry, so the report always shows a single row per load.
        reportHistory.Add(new GameUtil.ReportObject(timestamp, playedPoint, wonPoint, claimedPoint, unclaimedPoint, endPoint, ntpPoint));

        PrepareReport();
        reportViewBtn.interactable = true;
    }
    void PrepareReport()
    {
        // Old rows are destroyed before new ones are added so a reload doesn't stack rows.
        ClearReportObjects(reportCont);
        PopulateReport(reportHistory);
    }

    void ClearReportObjects(GameObject reportContainer)
    {
        // Rows live under the container's first grandchild; Unity defers Destroy to the end of the
        // frame, so destroying children inside this loop doesn't disturb the iteration.
        foreach (Transform child in reportContainer.transform.GetChild(0).GetChild(0))
        {
            Destroy(child.gameObject);
        }

    }


    private void PopulateReport(List<GameUtil.ReportObject> reportList)
    {
        // Content keeps its width and takes a height of (row height + 10) per entry; e.g. a
        // 60-high prefab and one entry gives 70.
        Vector2 prefabSize = new Vector2(reportCont.transform.GetChild(0).GetChild(0).GetComponent<RectTransform>().sizeDelta.x, reportPrefab.GetComponent<RectTransform>().sizeDelta.y);
        Debug.Log("count: " + reportList.Count);
        reportCont.transform.GetChild(0).GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(prefabSize.x, (prefabSize.y + 10) * reportList.Count);
        foreach (var report in reportList)
        {
            GameObject gObj = Instantiate(reportPrefab);
            gObj.transform.SetParent(reportCont.transform.GetChild(0).GetChild(0), false);
            gObj.GetComponent<ReportObj_STW>().UpdateReport(report);

        }
        // The loading panel is hidden only after all rows are built.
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
        string jsonText = jsonData(www);
        JsonData jsobj = JsonMapper.ToObject(jsonText);
        // The shared history list is emptied before parsing, so it holds only this reply's
        // entries.
        GameController.Instance.gameHistory.Clear();

        totalCurrentEntry = 0;

        JsonData historyData = jsobj["data"];
        totalPages = 0;
        // totalCount is split into 200-entry pages, rounding up: 450 gives 3 pages, 400 gives 2,
        // since the loop stops at exactly 200 and the remainder adds one more.
        int hCount = (int)jsobj["totalCount"];
        Debug.Log(hCount + " total entrys");
        while (hCount > 200)
        {
            totalPages++;
            hCount -= 200;
        }
        if (hCount > 0)
        {

            totalPages++;
        }

        // Only the entries in the data array are parsed; totalCount affects nothing but
        // totalPages.
        for (int i = 0; i < historyData.Count; i++)
        {
            int playP = (int)historyData[i]["playedChips"];
            int wonP = (int)historyData[i]["winChips"];
            int gameId = (int)historyData[i]["gameId"];
            int bonusSpin = (int)historyData[i]["bonusSpinVal"];
            string luckyNo = (string)historyData[i]["luckyNo"];

            List<GameUtil.Bets> luckyBets = new List<GameUtil.Bets>();
            List<GameUtil.Bets> sideBets = new List<GameUtil.Bets>();
            List<GameUtil.Bets> cornerBets = new List<GameUtil.Bets>();

            // The numeric game ID is split at its midpoint with STW inserted; e.g. 12345 has mid
            // 2, giving 12STW345.
            string gID = gameId.ToString();
            int mid = gID.Length / 2;
            string first = gID.Substring(0, mid);
            string second = gID.Substring(mid, gID.Length - mid);
            gID = first + "STW" + second;


            // Bets are sorted into lucky, side or corner lists by seatNo length 1, 2 or 3; a
            // seatNo of any other length is dropped.
            for (int bNum = 0; bNum < historyData[i]["bets"].Count; bNum++)
            {
                string seatNo = (string)historyData[i]["bets"][bNum]["seatNo"];
                int chipsPlaced = (int)historyData[i]["bets"][bNum]["chips"];
                double chipsPrize = (int)historyData[i]["bets"][bNum]["prize"];
                var _bets = new GameUtil.Bets(seatNo, chipsPlaced, chipsPrize);

                if (seatNo.Length == 1)
                {
                    luckyBets.Add(_bets);
                }
                else if (seatNo.Length == 2)
                {
                    sideBets.Add(_bets);
                }
                else if (seatNo.Length == 3)
                {
                    cornerBets.Add(_bets);
                }
            }

            // Each list holds seat numbers of one length, so this string order matches numeric
            // order for digit-only seats, e.g. 03 before 10.
            luckyBets.Sort(delegate (GameUtil.Bets x, GameUtil.Bets y)
            {
                return x.seatNo.CompareTo(y.seatNo);
            });

            sideBets.Sort(delegate (GameUtil.Bets x, GameUtil.Bets y)
            {
                return x.seatNo.CompareTo(y.seatNo);
            });
            cornerBets.Sort(delegate (GameUtil.Bets x, GameUtil.Bets y)
            {
                return x.seatNo.CompareTo(y.seatNo);
            });

            // Group bets are kept in reply order without sorting.
            List<GameUtil.GroupBets> groupBets = new List<GameUtil.GroupBets>();
            for (int bgNum = 0; bgNum < historyData[i]["groupBets"].Count; bgNum++)
            {
                string group = (string)historyData[i]["groupBets"][bgNum]["group"];
                string seatNo = (string)historyData[i]["groupBets"][bgNum]["seatNo"];
                int chipsPlaced = (int)historyData[i]["groupBets"][bgNum]["chips"];
                double chipsPrize = (int)historyData[i]["groupBets"][bgNum]["prize"];

                var _bets = new GameUtil.GroupBets(group, seatNo, chipsPlaced, chipsPrize);
                groupBets.Add(_bets);
            }

            GameUtil.GameHistory history = new GameUtil.GameHistory(playP, wonP, gID, bonusSpin, luckyNo, luckyBets, sideBets, cornerBets, groupBets);

            GameController.Instance.gameHistory.Add(history);
        }

        // Rows are rebuilt only after every entry has been parsed into the shared list.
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

    private void PopulateGameHistory(List<GameUtil.GameHistory> gameHistoryList)
    {
        int sNo = 0;

        int pointPlayed = 0;
        int pointWon = 0;
        int pointEnd = 0;

        // Row height is fixed at 50 here, with 10 added per entry as spacing; e.g. 3 entries give
        // a content height of 180.
        Vector2 prefabSize = new Vector2(gameHistoryCont.transform.GetChild(0).GetChild(0).GetComponent<RectTransform>().sizeDelta.x, 50);
        Debug.Log("count: " + gameHistoryList.Count);
        gameHistoryCont.transform.GetChild(0).GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(prefabSize.x, prefabSize.y * gameHistoryList.Count + gameHistoryList.Count * 10);

        foreach (GameUtil.GameHistory history in gameHistoryList)
        {
            GameObject gObj = Instantiate(historyPrefab);
            gObj.transform.SetParent(gameHistoryCont.transform.GetChild(0).GetChild(0), false);
            // Serial numbers shown to the player start at 1 while sNo counts from 0.
            gObj.GetComponent<HistoryItem_STW>().UpdateHistory((sNo + 1), history);

            pointPlayed += history.playedChips;
            pointWon += history.winChips;
            // End points accumulate played minus won per game; e.g. 100 played and 30 won adds 70.
            int point = history.playedChips - history.winChips;
            pointEnd += point;

            gObj.name = sNo + "H";
            gObj.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
            // Each row is placed by hand at x 50 and y -(sNo * (row height + 10)); with a 50-high
            // row, sNo 2 sits at -120.
            gObj.transform.localPosition = new Vector3(50, -(sNo * (gObj.GetComponent<RectTransform>().sizeDelta.y) + (sNo * 10)), 0);

            sNo++;
        }

        // Each total text is optional; an unassigned field is skipped by Unity's null check.
        if (playTotalT)
            playTotalT.text = pointPlayed.ToString();
        if (wonTotalT)
            wonTotalT.text = pointWon.ToString();
        if (endPTotalT)
            endPTotalT.text = pointEnd.ToString();

        historyloadingpanel.SetActive(false);
    }

    /// <summary>
    /// Both callers wait for isDone before calling this, so from them it returns the response text.
    /// </summary>
    string jsonData(WWW www)
    {
        if (www.isDone)
        {
            return (www.text);
        }
        else
        {
            return ("not loaded");
        }

    }

    /// <summary>
    /// Every panel is hidden and every tab set to the disabled sprite first, so only the chosen tab
    /// can end up shown; with enable false all four stay hidden while the chosen tab still gets the
    /// enabled sprite.
    /// </summary>
    private void EnablePanel(PanelState panelState, bool enable)
    {
        historyPanel.SetActive(false);
        resultPanel.SetActive(false);
        rulesPanel.SetActive(false);
        reportPanel.SetActive(false);

        historyBtn.image.sprite = disableBtnBg;
        resultBtn.image.sprite = disableBtnBg;
        rulesBtn.image.sprite = disableBtnBg;
        reportBtn.image.sprite = disableBtnBg;

        switch (panelState)
        {
            case PanelState.HISTORY:
                {
                    historyPanel.SetActive(enable);
                    historyBtn.image.sprite = enableBtnBg;

                    break;
                }
            case PanelState.RESULT:
                {
                    resultPanel.SetActive(enable);
                    resultBtn.image.sprite = enableBtnBg;
                    break;
                }
            case PanelState.RULES:
                {
                    rulesPanel.SetActive(enable);
                    rulesBtn.image.sprite = enableBtnBg;
                    break;
                }
            case PanelState.REPORT:
                {
                    reportPanel.SetActive(enable);
                    reportBtn.image.sprite = enableBtnBg;
                    break;

                }
        }
    }

    /// <summary>
    /// Opening always triggers OnHistoryClicked, so the history tab is shown and a fresh history
    /// request is sent each time.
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
