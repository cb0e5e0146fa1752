/*
 * Drives the information popup with four tabs: history, results, rules and report. Awake wires the
 * tab, view and close buttons, and opening the popup through EnablePanel(true) always lands on the
 * history tab. The history and report tabs send web requests whose coroutines wait for completion,
 * parse the JSON with LitJson, rebuild row objects under the first grandchild of the matching
 * container, and hide that tab's loading panel. Game history is kept in the shared
 * GameController.Instance.gameHistory list, while the report keeps its own reportHistory list. A
 * failed request hides the loading panel, and re-enables the view button for reports, leaving the
 * old rows in place.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Aptitude;
using SFSLitJson;

namespace SC1
{
    public class InfoPanel_SC : MonoBehaviour
    {
        [Space]
        public Button closeBtn;
        [Header("Buttons")]
        public Button historyBtn;
        public Button resultBtn, rulesBtn, reportBtn;
        [Header("Sprite")]
        public Sprite enableBtnBg;
        public Sprite disableBtnBg;
        [Header("Panels")]
        public GameObject historyPanel;
        public GameObject resultPanel, rulesPanel, reportPanel;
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
        /// Rebuilt on each successful report load, after which it holds a single entry with the
        /// loaded totals.
        /// </summary>
        public List<GameUtil.ReportObject> reportHistory = new List<GameUtil.ReportObject>();
        /// <summary>
        /// totalPages is the number of 200-entry pages from the last history load, and
        /// totalCurrentEntry is reset to 0 by each history load.
        /// </summary>
        public int totalPages, currentpageNumber, totalCurrentEntry, currentOffset;

        public Button reportViewBtn;
        public CalendarController reportCalender0, reportCalender1;

        /// <summary>
        /// Looked up with GetComponentInParent on every access, so each use searches this object
        /// and its parents and needs a GameSC there.
        /// </summary>
        private GameSC gameS { get { return GetComponentInParent<GameSC>(); } }

        void Awake()
        {
            // Clearing first means each tab button ends up with just the one handler added below;
            // the view and close buttons are not cleared.
            historyBtn.onClick.RemoveAllListeners();
            resultBtn.onClick.RemoveAllListeners();
            rulesBtn.onClick.RemoveAllListeners();
            reportBtn.onClick.RemoveAllListeners();

            historyBtn.onClick.AddListener(OnHistoryClicked);
            resultBtn.onClick.AddListener(OnResultClicked);
            rulesBtn.onClick.AddListener(OnRuleClicked);
            reportBtn.onClick.AddListener(OnReportClicked);
            reportViewBtn.onClick.AddListener(OnViewReportPressed);

            // Closing goes through EnablePanel(false), which only deactivates this object and
            // leaves the selected tab as it was.
            closeBtn.onClick.AddListener(() =>
            {
                EnablePanel(false);
            });
        }

        /// <summary>
        /// Selects the history tab, shows its loading panel and requests the current user's history
        /// for this game, limited to today.
        /// </summary>
        void OnHistoryClicked()
        {
            gameS.PlayMusic(GameUtil.Music.CHIPS);
            EnablePanel(PanelState.HISTORY, true);
            historyloadingpanel.SetActive(true);
            // Both dates are local midnight of the current day in milliseconds since the 1970
            // epoch, formatted without decimals; a day 19000 days after the epoch gives
            // 1641600000000 for both.
            System.DateTime epoch = new System.DateTime(1970, 1, 1);
            System.TimeSpan timeVar = new System.DateTime(System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day) - epoch;
            string fromDate = timeVar.TotalMilliseconds.ToString("####");
            string toDate = timeVar.TotalMilliseconds.ToString("####");
            Debug.Log(fromDate+" "+toDate);
            historyloadingpanel.SetActive(true);
           string url = "https://games.example/Admin/api/gameHistory.php?username=" +GameController.Instance.userName + "&gameName=" + gameS.gameID +"&fromDate="+fromDate+"&toDate="+toDate;
            Debug.Log(url);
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

        /// <summary>
        /// Uses the same today-only range as the history tab, but the request carries only the user
        /// name and dates, with no game id.
        /// </summary>
        void OnReportClicked()
        {
            gameS.PlayMusic(GameUtil.Music.CHIPS);
            EnablePanel(PanelState.REPORT, true);

            reportloadingpanel.SetActive(true);
            System.DateTime epoch = new System.DateTime(1970, 1, 1);
            System.TimeSpan timeVar = new System.DateTime(System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day) - epoch;
            string fromDate = timeVar.TotalMilliseconds.ToString("####");
            string toDate = timeVar.TotalMilliseconds.ToString("####");
            WWW www = new WWW("https://games.example/Admin/api/playerGames.php?username=" + GameController.Instance.userName + "&fromDate="+fromDate+"&toDate="+toDate);
            StartCoroutine(LoadReportData(www));
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Lets the player pick the range: the view button stays disabled until LoadReportData
        /// finishes, the first child of both calendars is hidden, and their date strings are sent
        /// unchanged as fromDate and toDate.
        /// </summary>
        public void OnViewReportPressed()
        {
            gameS.PlayMusic(GameUtil.Music.INFO_BTN);
            reportViewBtn.interactable = false;
            reportCalender0.transform.GetChild(0).gameObject.SetActive(false);
            reportCalender1.transform.GetChild(0).gameObject.SetActive(false);
            string fromDate = reportCalender0.date;
            string toDate = reportCalender1.date;
            WWW www = new WWW("https://games.example/Admin/api/playerGames.php?username=" +GameController.Instance.userName+ "&fromDate=" + fromDate + "&toDate=" + toDate);
            StartCoroutine(LoadReportData(www));
        }
        void OnPrintReport()
        {
        }

        /// <summary>
        /// Polls each frame until the request is done. On success it reads six integer totals from
        /// the root object, stores them as one ReportObject labelled with the current local date in
        /// dd-MM-yyyy form, and redraws the report, which also hides the loading panel.
        /// </summary>
        IEnumerator LoadReportData(WWW url)
        {
            Debug.Log(url.url);
            while (!url.isDone)
            {
                yield return null;
            }
            if (!string.IsNullOrEmpty(url.error))
            {
                reportloadingpanel.SetActive(false);
                reportViewBtn.interactable = true;
                yield break;
            }

            JsonData jsondata = JsonMapper.ToObject(jsonData(url));
            reportHistory.Clear();
            string date = System.DateTime.Now.ToString("dd-MM-yyyy");
            // Each total is read as an int and widened to double for ReportObject.
            double playC = (int)jsondata["playedChips"];
            double wonC = (int)jsondata["winChips"];
            double claim = (int)jsondata["claimedChips"];
            double unclaim = (int)jsondata["unClaimedChips"];
            double stockez = (int)jsondata["stokezPoints"];
            double ntp = (int)jsondata["ntp"];
            reportHistory.Add(new GameUtil.ReportObject(date, playC, wonC, claim, unclaim, stockez, ntp));
            PrepareReport();
            reportViewBtn.interactable = true;
        }

        /// <summary>
        /// Old rows are destroyed before new ones are added, so the list shows one row per
        /// reportHistory entry.
        /// </summary>
        void PrepareReport()
        {
            ClearReportObjects(reportCont);
            PopulateReport(reportHistory);
        }
        void ClearReportObjects(GameObject reportContainer)
        {
            // Destroy is deferred to the end of the frame, so old rows still exist while
            // PopulateReport adds the new ones in the same call.
            foreach (Transform child in reportContainer.transform.GetChild(0).GetChild(0))
            {
                Destroy(child.gameObject);
            }
        }

        void PopulateReport(List<GameUtil.ReportObject> reportList)
        {
            // Row width comes from the content rect and row height from the prefab; content height
            // becomes (rowHeight + 10) * count, so one row of 40 gives 50.
            Vector2 itemSize = new Vector2(reportCont.transform.GetChild(0).GetChild(0).GetComponent<RectTransform>().sizeDelta.x, reportPrefab.GetComponent<RectTransform>().sizeDelta.y);  //height of one cell
            Debug.Log("count: " + reportList.Count);  //total number of entries
            reportCont.transform.GetChild(0).GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(itemSize.x, (itemSize.y + 10) * (reportList.Count)); //!! important follow this 
            foreach (GameUtil.ReportObject reportObj in reportList)
            {
                GameObject instGO = Instantiate(reportPrefab);
                // Passing false keeps the prefab's local position, rotation and scale relative to
                // the new parent instead of preserving its world placement.
                instGO.transform.SetParent(reportCont.transform.GetChild(0).GetChild(0), false);
                instGO.GetComponent<ReportItem_SC>().UpdateReport(reportObj);

            }
            reportloadingpanel.SetActive(false);
        }
        /// <summary>
        /// Waits for the history request, then replaces the shared history list with one
        /// GameHistory per element of data and redraws the rows; on error only the loading panel is
        /// hidden.
        /// </summary>
        IEnumerator LoadData(WWW url)
        {
            while (!url.isDone)
            {
                yield return null;
            }
            if (!string.IsNullOrEmpty(url.error))
            {
                historyloadingpanel.SetActive(false);
                yield break;
            }

            JsonData jsondata = JsonMapper.ToObject(jsonData(url));
            GameController.Instance.gameHistory.Clear();
            totalCurrentEntry = 0;

            JsonData data = jsondata["data"];

            int totalEntry = (int)jsondata["totalCount"];

            totalPages = 0;
            Debug.Log(totalEntry + " total entrys");

            // Computes the ceiling of totalCount / 200: 450 gives 3 pages, 400 gives 2 and 0 gives
            // 0.
            while (totalEntry > 200)
            {
                totalPages++;
                totalEntry -= 200;
            }
            if (totalEntry > 0)
                totalPages++;

            for (int i = 0; i < data.Count; i++)
            {
                int playedChips = (int)data[i]["playedChips"];
                int winChips = (int)data[i]["winChips"];
                int gameId = (int)data[i]["gameId"];
                int bonusSpinVal = (int)data[i]["bonusSpinVal"];
                string luckNum = (string)data[i]["luckyNo"];

                // Bets are split by the length of seatNo into one-, two- and three-character
                // lists; a bet of any other length is not kept.
                List<GameUtil.Bets> betList = new List<GameUtil.Bets>();
                List<GameUtil.Bets> doubledigBetList = new List<GameUtil.Bets>();
                List<GameUtil.Bets> tripleDigBetList = new List<GameUtil.Bets>();

                // Inserts SC in the middle of the numeric id, with the shorter half first: 12345
                // becomes 12SC345, 1234 becomes 12SC34 and 7 becomes SC7.
                string gameID=gameId.ToString();
                int stlen= gameID.Length / 2;
                string first = gameID.Substring(0, stlen);
                string second= gameID.Substring(stlen, gameID.Length-stlen);
                gameID= first+"SC"+second;
                for (int j = 0; j < data[i]["bets"].Count; j++)
                {
                    string seatNum = (string)data[i]["bets"][j]["seatNo"];
                    int chip = (int)data[i]["bets"][j]["chips"];
                    double prize = (int)data[i]["bets"][j]["prize"];

                    GameUtil.Bets bet = new GameUtil.Bets(seatNum, chip, prize);
                    if (seatNum.Length == 1)
                        betList.Add(bet);
                    else if (seatNum.Length == 2)
                        doubledigBetList.Add(bet);
                    else if (seatNum.Length == 3)
                        tripleDigBetList.Add(bet);
                }

                // Each of the three lists is put in ascending seatNo order using seatNo's
                // CompareTo.
                betList.Sort(delegate (GameUtil.Bets x, GameUtil.Bets y)
                {
                    return x.seatNo.CompareTo(y.seatNo);
                });

                doubledigBetList.Sort(delegate (GameUtil.Bets x, GameUtil.Bets y)
                {
                    return x.seatNo.CompareTo(y.seatNo);
                });

                tripleDigBetList.Sort(delegate (GameUtil.Bets x, GameUtil.Bets y)
                {
                    return x.seatNo.CompareTo(y.seatNo);
                });

                // Group bets keep the order the server sent and are neither split nor sorted.
                List<GameUtil.GroupBets> groupBetList = new List<GameUtil.GroupBets>();
                for (int j = 0; j < data[i]["groupBets"].Count; j++)
                {
                    string group = (string)data[i]["groupBets"][j]["group"];
                    string seatNum = (string)data[i]["groupBets"][j]["seatNo"];
                    int chip = (int)data[i]["groupBets"][j]["chips"];
                    double prize = (int)data[i]["groupBets"][j]["prize"];

                    GameUtil.GroupBets bet = new GameUtil.GroupBets(group, seatNum, chip, prize);
                    groupBetList.Add(bet);
                }
                GameUtil.GameHistory gameHistory = new GameUtil.GameHistory(playedChips, winChips, gameID, bonusSpinVal, luckNum, betList, doubledigBetList, tripleDigBetList, groupBetList);
                GameController.Instance.gameHistory.Add(gameHistory);
            }    //end item traverse
            PrepareGameHistory();
        }

        /// <summary>
        /// Destroys the old rows, then builds new ones from the shared list LoadData just filled.
        /// </summary>
        void PrepareGameHistory()
        {
            ClearGameHistory(gameHistoryCont);

            GameController gameController = GameController.Instance;
            PopulateGameHistory(gameController.gameHistory);
        }

        void ClearGameHistory(GameObject gameHistoryContainer)
        {
            foreach (Transform child in gameHistoryContainer.transform.GetChild(0).GetChild(0))
            {
                Destroy(child.gameObject);
            }
        }

        /// <summary>
        /// Adds one row per entry, numbered from 1, and sums played chips, won chips and endpoints
        /// (played minus won) into the total labels: played 100 won 30 plus played 50 won 0 give
        /// 150, 30 and 120.
        /// </summary>
        void PopulateGameHistory(List<GameUtil.GameHistory> gameHistoryList)
        {
            int sNo = 0;
            int playTotal = 0, winTotal = 0, endPTotal = 0;

            Vector2 itemSize = new Vector2(gameHistoryCont.transform.GetChild(0).GetChild(0).GetComponent<RectTransform>().sizeDelta.x, historyPrefab.GetComponent<RectTransform>().sizeDelta.y);  //height of one cell
            Debug.Log("count: " + gameHistoryList.Count);  //total number of entries
            // Height is the row height plus 10 spacing, times the row count, as the rows are
            // placed below. For example, 2 rows of 50 give 120.
            gameHistoryCont.transform.GetChild(0).GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(itemSize.x, (itemSize.y + 10) * (gameHistoryList.Count)); //!! important follow this 
            foreach (GameUtil.GameHistory gameHistroy in gameHistoryList)
            {
                GameObject instGO = Instantiate(historyPrefab);
                instGO.transform.SetParent(gameHistoryCont.transform.GetChild(0).GetChild(0), false);
                instGO.GetComponent<HistoryItem_SC>().UpdateHistory(sNo + 1, gameHistroy);

                playTotal += gameHistroy.playedChips;
                winTotal += gameHistroy.winChips;
                int endPoint = gameHistroy.playedChips - gameHistroy.winChips;
                endPTotal += endPoint;

                // Rows are named by their 0-based index (0H, 1H, ...) and stacked downward at x 50
                // with 10 units between them; with 50-unit rows y is 0, -60, -120.
                instGO.name = (sNo) + "H";
                instGO.transform.localScale = new Vector3(1f, 1f, 1f);
                instGO.transform.localPosition = new Vector3(50, -((sNo) * instGO.GetComponent<RectTransform>().sizeDelta.y + (sNo * 10)), 0);
                sNo++;
            }
            // Each label goes through Unity's object-to-bool check, so a label that is not
            // assigned is skipped.
            if (playTotalT)
                playTotalT.text = playTotal.ToString();
            if (wonTotalT)
                wonTotalT.text = winTotal.ToString();
            if (endPTotalT)
                endPTotalT.text = endPTotal.ToString();
            historyloadingpanel.SetActive(false);
        }


        /// <summary>
        /// Returns the response body once the request is done, otherwise the literal text not
        /// loaded; both callers wait for isDone first.
        /// </summary>
        string jsonData(WWW url)
        {
            if (url.isDone)
            {
                return url.text;
            }
            else
                return "not loaded";
        }

        /// <summary>
        /// Hides all four panels and resets every tab sprite before showing the chosen one, so at
        /// most one panel is visible; the chosen tab gets the enabled sprite even when enable is
        /// false.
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
                    historyPanel.SetActive(enable);
                    historyBtn.image.sprite = enableBtnBg;
                    break;

                case PanelState.RESULT:
                    resultPanel.SetActive(enable);
                    resultBtn.image.sprite = enableBtnBg;
                    break;

                case PanelState.RULES:
                    rulesPanel.SetActive(enable);
                    rulesBtn.image.sprite = enableBtnBg;
                    break;
                case PanelState.REPORT:
                    reportPanel.SetActive(enable);
                    reportBtn.image.sprite = enableBtnBg;
                    break;
            }

        }

        /// <summary>
        /// Shows or hides the whole popup; showing always opens the history tab and starts a new
        /// history request.
        /// </summary>
        internal void EnablePanel(bool enable)
        {
            gameObject.SetActive(enable);

            if (enable)
            {
                OnHistoryClicked();
            }
        }

        private enum PanelState
        {
            HISTORY,
            RESULT,
            RULES,
            REPORT
        }
    }
}
