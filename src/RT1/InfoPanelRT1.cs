/*
 * Runs the info panel's four tabs: history, result, rules and report. Tab clicks go through
 * EnablePanel, which shows one panel and highlights its button. The history and report tabs send a
 * request with the user name and a date range. A coroutine waits for the reply and parses the JSON
 * with LitJson. It then clears the old rows and builds new ones from a prefab. Loading panels
 * cover each list until rows are built or the request fails.
 */
using System.Collections;
using System.Collections.Generic;
using SFSLitJson;
using UnityEngine;
using UnityEngine.UI;

namespace RT1 {
    public class InfoPanelRT1 : MonoBehaviour 
    {
        /// <summary>
        /// Rows for the report list. LoadReportData clears it and adds one row for each reply.
        /// </summary>
        public List<GameUtil.ReportObject> reportHistory = new List<GameUtil.ReportObject> ( );

        [Space]
        //Buttons
        public Button closeBtn;
        [Header ( "Buttons" )]
        public Button historyBtn;
        public Button resultBtn;
        public Button rulesBtn;
        public Button reportBtn;

        [Header ( "Sprite" )]
        public Sprite enableBtnBg;
        public Sprite disableBtnBg;

        [Header ( "Panels" )]
        public GameObject historyPanel;
        public GameObject resultPanel;
        public GameObject rulesPanel;
        public GameObject reportPanel;

        [Header ( "Loading panels" )]
        public GameObject historyloadingpanel;
        public GameObject reportloadingpanel;

        [Header ( "Prefabs" )]
        public GameObject historyPrefab;
        public GameObject resultPrefab;
        public GameObject reportPrefab;

        [Header ( "Constants" )]
        public GameObject gameHistoryCont;
        public GameObject resultCont;
        public GameObject reportCont;
        public Text playTotalT;
        public Text wonTotalT;
        public Text endPTotalT;

        /// <summary>
        /// Set by LoadData to the number of 200-entry pages in the reported total.
        /// </summary>
        public int totalPages;
        public int currentpageNumber;
        public int totalCurrentEntry;
        public int currentOffset;
        
        public Button reportViewBtn;
        public Button reportPrintBtn;

        public CalendarController reportCalender0;
        public CalendarController reportCalender1;

        /// <summary>
        /// Looked up among the parents on every access.
        /// </summary>
        GameR gameS => GetComponentInParent<GameR> ( );

        enum PanelState {
            HISTORY, RESULT, RULES, REPORT
        }

        /// <summary>
        /// The four tab buttons are cleared before wiring. Otherwise a repeated Awake would stack
        /// duplicate handlers.
        /// </summary>
        void Awake () {
            // buttonss
            historyBtn.onClick.RemoveAllListeners ( );
            resultBtn.onClick.RemoveAllListeners ( );
            rulesBtn.onClick.RemoveAllListeners ( );
            reportBtn.onClick.RemoveAllListeners ( );

            historyBtn.onClick.AddListener ( OnHistoryClicked );
            resultBtn.onClick.AddListener ( OnResultClicked );
            rulesBtn.onClick.AddListener ( OnRuleClicked );
            reportBtn.onClick.AddListener(OnReportClicked);

            reportViewBtn.onClick.AddListener ( OnViewReportPressed );

            // Hides the whole panel object, not only the current tab.
            closeBtn.onClick.AddListener ( ( ) => {
                EnablePanel(false);
            } );
        }
        

        /// <summary>
        /// Shows the history tab and requests today's history. The reply is handled by LoadData.
        /// </summary>
        void OnHistoryClicked () {
            gameS.PlayMusic ( GameUtil.Music.CHIPS );
            EnablePanel ( PanelState.HISTORY, true );
            historyloadingpanel.SetActive(true);
            #region HardCoded date
            // Both bounds are local midnight today, counted in milliseconds from 1970-01-01. For
            // example, 2 January 1970 gives 86400000. The "####" format writes the whole number
            // with no separators or decimals.
            System.DateTime baseTime = new System.DateTime(1970, 1, 1);
            System.TimeSpan t = new System.DateTime(System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day) - baseTime;
            string dateFrom = t.TotalMilliseconds.ToString("####");
            string dateTo = t.TotalMilliseconds.ToString("####");
            Debug.Log(dateFrom + " " + dateTo);
            #endregion

            historyloadingpanel.SetActive(true);
            string url = "https://games.example/Admin/api/gameHistory.php?" + "username=" + Aptitude.GameController.Instance.userName + "&gameName=" + gameS.gameID + "&fromDate=" + dateFrom + "&toDate=" + dateTo;
            Debug.Log(url);
            WWW www = new WWW(url);
            // The loading panel is hidden by PopulateGameHistory, or by LoadData when the request
            // fails; it stays up if the response cannot be parsed.
            StartCoroutine(LoadData(www));
            gameObject.SetActive(true);
        }


        void OnResultClicked () {
            gameS.PlayMusic ( GameUtil.Music.CHIPS );
            EnablePanel ( PanelState.RESULT, true );
        }

        void OnRuleClicked () {
            gameS.PlayMusic ( GameUtil.Music.CHIPS );
            EnablePanel ( PanelState.RULES, true );
        }

        /// <summary>
        /// Shows the report tab and requests today's totals, using the same midnight-millisecond
        /// bounds as the history tab.
        /// </summary>
        void OnReportClicked()
        {
            gameS.PlayMusic ( GameUtil.Music.CHIPS );
            EnablePanel(PanelState.REPORT, true);
            reportloadingpanel.SetActive(true);
            #region HardCoded date
            System.DateTime baseTime = new System.DateTime(1970, 1, 1);
            System.TimeSpan t = new System.DateTime(System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day) - baseTime;
            string dateFrom = t.TotalMilliseconds.ToString("####");
            string dateTo = t.TotalMilliseconds.ToString("####");
            #endregion

            WWW www = new WWW("https://games.example/Admin/api/playerGames.php?username=" + Aptitude.GameController.Instance.userName + "&fromDate=" + dateFrom + "&toDate=" + dateTo);
            StartCoroutine(LoadReportData(www));
            gameObject.SetActive(true);
        }

        public void OnViewReportPressed()
        {
            gameS.PlayMusic ( GameUtil.Music.INFO_BTN );
            // The view button is re-enabled only after the report loads or fails, so a second request
            // cannot start while one is pending.
            reportViewBtn.interactable = false;
            // Hides the first child of each calendar, then sends the calendars' date strings into
            // the query as they stand.
            reportCalender0.transform.GetChild(0).gameObject.SetActive(false);
            reportCalender1.transform.GetChild(0).gameObject.SetActive(false);
            string date0valText = reportCalender0.date;
            string date1valText = reportCalender1.date;

            WWW www = new WWW("https://games.example/Admin/api/playerGames.php?username=" + Aptitude.GameController.Instance.userName + "&fromDate=" + date0valText + "&toDate=" + date1valText);
            StartCoroutine(LoadReportData(www));
        }

        void OnPrintReport() {
            
        }

        /// <summary>
        /// Waits for the request, then turns the JSON totals into one report row dated today and
        /// redraws the list.
        /// </summary>
        IEnumerator LoadReportData(WWW url)
        {
            while (!url.isDone)
            {
                yield return null;
            }
            // On failure, the old rows stay and only the loading cover and the view button are
            // restored.
            if (!string.IsNullOrEmpty(url.error))
            {
                reportloadingpanel.SetActive(false);
                reportViewBtn.interactable = true;
                yield break;
            }
            // Text that is not JSON makes ToObject throw, and the code after it never runs.
            JsonData reportLog = JsonMapper.ToObject(jsonData(url));
            reportHistory.Clear();

            // The row's date is when the reply arrives, not the requested range.
            string date = System.DateTime.Now.ToString("dd-MM-yyyy");
            // Each field is read as an int and widened to double for ReportObject, so a reply
            // field must be a JSON integer.
            double playedCh = (int)reportLog["playedChips"];
            double wonCh = (int)reportLog["winChips"];
            double claimChips = (int)reportLog["claimedChips"];
            double unclaimedChips = (int)reportLog["unClaimedChips"];
            double stokezP = (int)reportLog["stokezPoints"];
            double npt = (int)reportLog["ntp"];
            reportHistory.Add(new GameUtil.ReportObject(date, playedCh, wonCh, claimChips, unclaimedChips, stokezP, npt));

            PrepareReport();
            reportViewBtn.interactable = true;
        }

        /// <summary>
        /// Clearing comes first so that a second load replaces the rows instead of adding to them.
        /// </summary>
        void PrepareReport()
        {
            ClearReportObjects(reportCont);
            PopulateReport(reportHistory);
        }

        /// <summary>
        /// Rows live two levels down, in the first child of the container's first child. Destroy
        /// takes effect at the end of the frame, so old rows linger briefly beside new ones.
        /// </summary>
        void ClearReportObjects(GameObject reportContainer)
        {
            foreach (Transform obj in reportContainer.transform.GetChild(0).GetChild(0))
            {
                Destroy(obj.gameObject);
            }
        }

        /// <summary>
        /// Sizes the content to fit every row, adds one prefab instance per report entry, and then
        /// removes the loading cover.
        /// </summary>
        void PopulateReport(List<GameUtil.ReportObject> reportList)
        {
            Vector2 size = new Vector2(reportCont.transform.GetChild(0).GetChild(0).GetComponent<RectTransform>().sizeDelta.x,
             reportPrefab.GetComponent<RectTransform>().sizeDelta.y);
            Debug.Log("count: " + reportList.Count);
            // The height is the prefab row height plus 10 for each entry. For example, one row of
            // 40 gives 50.
            reportCont.transform.GetChild(0).GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(size.x, (size.y + 10) * reportList.Count);

            foreach (GameUtil.ReportObject gameHist in reportList)
            {
                GameObject item = Instantiate(reportPrefab);
                item.transform.SetParent(reportCont.transform.GetChild(0).GetChild(0), false);
                item.GetComponent<ReportItem_TC>().UpdateReport(gameHist);
            }

            reportloadingpanel.SetActive(false);
        }

        /// <summary>
        /// Waits for the history request and rebuilds the shared game history list from the reply's
        /// data array. It then draws the list.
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
            JsonData snapshot = JsonMapper.ToObject(jsonData(url));
            // This list lives on the GameController singleton, so any other reader sees it emptied
            // and refilled here.
            Aptitude.GameController.Instance.gameHistory.Clear();

            totalCurrentEntry = 0;
            JsonData data = snapshot["data"];

            int totalEntries = (int)snapshot["totalCount"];
            totalPages = 0;

            Debug.Log(totalEntries + " total entrys");
            // Counts pages of 200. For example, 450 entries go 450 to 250 to 50, giving two pages,
            // and the remaining 50 adds a third. A total of 400 stops at 200 and adds one more,
            // giving 2. A total of zero gives 0.
            while (totalEntries > 200)
            {
                totalPages++;
                totalEntries -= 200;
            }
            if (totalEntries > 0)
            {
                totalPages++;
            }

            for (int i = 0; i < data.Count; i++)
            {
                int playedC = (int)data[i]["playedChips"];
                int wonC = (int)data[i]["winChips"];
                int gameID = (int)data[i]["gameId"];
                int bonusSpinVal = (int)data[i]["bonusSpinVal"];
                string luckyNo = (string)data[i]["luckyNo"];

                /* Chips history */
                List<GameUtil.Bets> single = new List<GameUtil.Bets>();
                List<GameUtil.Bets> doubl = new List<GameUtil.Bets>();
                List<GameUtil.Bets> treble = new List<GameUtil.Bets>();

                // Inserts "RT" at the middle of the id's digits, with the extra digit on the
                // right. For example, 12345 becomes 12RT345, and 7 becomes RT7.
                string id = gameID.ToString();
                int half = id.Length / 2;
                string firstHalf = id.Substring(0, half);
                string secondHalf = id.Substring( half, id.Length - half);
                id = firstHalf + "RT" + secondHalf;

                for (int k = 0; k < data[i]["bets"].Count; k++)
                {
                    string seatNo = (string)data[i]["bets"][k]["seatNo"];
                    int chips = (int)data[i]["bets"][k]["chips"];
                    double prize = (int)data[i]["bets"][k]["prize"];

                    GameUtil.Bets b = new GameUtil.Bets(seatNo, chips, prize);

                    // Bets are split by seat number length into single, double and treble. Any
                    // other length is dropped from the history.
                    if (seatNo.Length == 1)
                    {
                        single.Add(b);
                    }
                    else if (seatNo.Length == 2)
                    {
                        doubl.Add(b);
                    }
                    else if (seatNo.Length == 3)
                    {
                        treble.Add(b);
                    }

                }
                // Each list holds seat numbers of one length, so string order matches numeric
                // order for digit seat numbers.
                single.Sort(delegate (GameUtil.Bets x, GameUtil.Bets y)
                {
                    return x.seatNo.CompareTo(y.seatNo);
                });
                doubl.Sort(delegate (GameUtil.Bets x, GameUtil.Bets y)
                {
                    return x.seatNo.CompareTo(y.seatNo);
                });
                treble.Sort(delegate (GameUtil.Bets x, GameUtil.Bets y)
                {
                    return x.seatNo.CompareTo(y.seatNo);
                });

                // Group bets are kept in reply order with no sorting.
                List<GameUtil.GroupBets> groupList = new List<GameUtil.GroupBets>();
                for(int k = 0; k < data[i]["groupBets"].Count; k++)
                {
                    string seatName = (string)data[i]["groupBets"][k]["group"];
                    string seatNo = (string)data[i]["groupBets"][k]["seatNo"];
                    int chips = (int)data[i]["groupBets"][k]["chips"];
                    double prize = (int)data[i]["groupBets"][k]["prize"];
                    GameUtil.GroupBets gpbets = new GameUtil.GroupBets(seatName, seatNo, chips, prize);
                    groupList.Add(gpbets);
                }

                GameUtil.GameHistory gameHist = new GameUtil.GameHistory(playedC, wonC, id, bonusSpinVal, luckyNo, single, doubl, treble, groupList);
                Aptitude.GameController.Instance.gameHistory.Add(gameHist);
            }
            PrepareGameHistory();
        }

        /// <summary>
        /// Clears first and then populates, so each load replaces the rows.
        /// </summary>
        void PrepareGameHistory () {
            ClearGameHistory(gameHistoryCont);
            var gController = Aptitude.GameController.Instance;
            PopulateGameHistory(gController.gameHistory );            
        }

        //Clearing history already added to avoid duplication
        void ClearGameHistory ( GameObject gameHistoryContainer ) {
            foreach (Transform obj in gameHistoryContainer.transform.GetChild(0).GetChild(0)) {
                Destroy ( obj.gameObject );
            }
        }

        /// <summary>
        /// Adds one row per game in list order, numbering from 1. It sums played, won and end chips
        /// into the totals text and removes the loading cover.
        /// </summary>
        void PopulateGameHistory ( List<GameUtil.GameHistory> gameHistoryList ) {
            int count = 0; int totalplayC = 0; int totalwonC = 0; int totalendC = 0;

            Vector2 size = new Vector2(gameHistoryCont.transform.GetChild(0).GetChild(0).GetComponent<RectTransform>().sizeDelta.x,
             historyPrefab.GetComponent<RectTransform>().sizeDelta.y);
            Debug.Log("count: " + gameHistoryList.Count);
            // The content height is the row height plus 10 spacing for each row, as the rows are
            // placed below; for example 4 rows of 50 give 240.
            gameHistoryCont.transform.GetChild(0).GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(size.x, (size.y + 10) * gameHistoryList.Count);

            foreach (GameUtil.GameHistory gameHist in gameHistoryList)
            {
                GameObject item = Instantiate(historyPrefab);
                item.transform.SetParent(gameHistoryCont.transform.GetChild(0).GetChild(0), false);
                item.GetComponent<HistoryItem_TC>().UpdateHistory(count + 1, gameHist);
                totalplayC += gameHist.playedChips;
                totalwonC += gameHist.winChips;
                // End chips are played minus won. For example, 100 played and 30 won adds 70.
                int endChips = gameHist.playedChips - gameHist.winChips;
                totalendC += endChips;
                item.name = count + "H";
                item.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
                // Rows are placed by hand at x 50, each one row height plus 10 below the last. For
                // example, with rows of 50, the third row (count 2) sits at -120.
                item.transform.localPosition = new Vector3(50f, -(count * item.GetComponent<RectTransform>().sizeDelta.y + (count * 10)), 0);
                count++;
            }

            // Each total is written only if its Text is assigned.
            if (playTotalT)
                playTotalT.text = totalplayC.ToString();
            if (wonTotalT)
                wonTotalT.text = totalwonC.ToString();
            if (endPTotalT)
                endPTotalT.text = totalendC.ToString();

            historyloadingpanel.SetActive(false);
        }

        /// <summary>
        /// Both coroutines call this only after isDone, so they receive the response text.
        /// </summary>
        string jsonData(WWW url) {
            if (url.isDone)
            {
                return url.text;
            }
            return "not loaded";
        }

        /// <summary>
        /// Hides all four panels and greys all four buttons, then opens the chosen one. With enable
        /// false, every panel stays hidden but the chosen button still gets the enabled sprite.
        /// </summary>
        void EnablePanel ( PanelState panelState, bool enable ) {
            historyPanel.SetActive(false);
            resultPanel.SetActive(false);
            rulesPanel.SetActive(false);
            reportPanel.SetActive(false);
            historyBtn.image.sprite = disableBtnBg;
            resultBtn.image.sprite = disableBtnBg;
            rulesBtn.image.sprite = disableBtnBg;
            reportBtn.image.sprite = disableBtnBg;
            switch (panelState) {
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
        /// Showing the panel always reopens the history tab and sends a fresh request.
        /// </summary>
        internal void EnablePanel ( bool enable ) {
            gameObject.SetActive ( enable );
            if(enable)
                OnHistoryClicked();
        } 
    }
}
