/*
 * Drives a tabbed info panel with history, result, rules and report tabs; each tab click plays a
 * sound, shows one panel and highlights its button. The history and report tabs build an HTTP GET
 * query, start a WWW request and poll it in a coroutine. On success the JSON reply is parsed into
 * GameUtil records, the container's old rows are destroyed, and new rows are instantiated from
 * prefabs and sized to fit. History records go into GameController.Instance.gameHistory and report
 * rows into reportHistory. Each tab's loading panel is hidden once its rows are shown or its
 * request reports an error.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Aptitude;
using SFSLitJson;
using Sfs2X.Entities.Variables;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

namespace FC1
{
    public class InfoPanel_FC : MonoBehaviour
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
        /// Looked up on every access with GetComponentInParent, which also checks this object
        /// itself; no reference is cached.
        /// </summary>
        private GameFC gameS { get { return GetComponentInParent<GameFC>();} }

        /// <summary>
        /// Number of 200-entry pages in the last history reply's totalCount, rounded up; for
        /// example, 450 entries give 3.
        /// </summary>
        public int totalPages;
        public int currentpageNumber;
        public int totalCurrentEntry;

        public int currentOffset;

        #region Report

        public Button reportViewBtn;
        public Button reportPrintBtn;
        public CalendarController reportCalender0;
        public CalendarController reportCalender1;

        /// <summary>
        /// Rebuilt on each report reply: LoadReportData clears it and then adds exactly one summary
        /// row.
        /// </summary>
        public List<GameUtil.ReportObject> reportHistory = new List<GameUtil.ReportObject>();

        #endregion
        
        /// <summary>
        /// Only the four tab buttons have their runtime-added listeners removed before wiring; the
        /// report view and close buttons only get new listeners added.
        /// </summary>
        private void Awake()
        {
            historyBtn.onClick.RemoveAllListeners();
            resultBtn.onClick.RemoveAllListeners();
            rulesBtn.onClick.RemoveAllListeners();
            reportBtn.onClick.RemoveAllListeners();
            
            historyBtn.onClick.AddListener(() => { OnHistoryClicked(false); });
            resultBtn.onClick.AddListener(OnResultClicked);
            rulesBtn.onClick.AddListener(OnRuleClicked);
            reportBtn.onClick.AddListener(OnReportClicked);
            reportViewBtn.onClick.AddListener(OnViewReportPressed);
            // Closing goes through EnablePanel(bool), which deactivates the whole panel object.
            closeBtn.onClick.AddListener(() => { EnablePanel(false); });
        }

        /// <summary>
        /// Switches to the history tab and requests today's history; the result arrives later
        /// through the LoadData coroutine.
        /// </summary>
        public void OnHistoryClicked(bool useDate)
        {
            gameS.PlayMusic(GameUtil.Music.CHIPS);
            EnablePanel(PanelState.HISTORY, true);
            historyloadingpanel.SetActive(true);
            
            // Both bounds are the whole-millisecond count from the 1970 epoch to today's local
            // midnight, so fromDate and toDate are always equal; the "####" format prints that
            // integer with no separators or decimals.
            DateTime date1970 = new DateTime(1970, 1, 1);
            TimeSpan sinceEpoch = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day) - date1970;
            string fromDate = sinceEpoch.TotalMilliseconds.ToString("####");
            string toDate = sinceEpoch.TotalMilliseconds.ToString("####");
            Debug.Log(fromDate + " " + toDate);
            historyloadingpanel.SetActive(true);

            // Every user-supplied value goes through EscapeQueryValue; the two dates are plain
            // digits and are appended unchanged.
            string path = "https://games.example/Admin/api/gameHistory.php?username=" + EscapeQueryValue(GameController.Instance.userName) + "&gameName=" + EscapeQueryValue(gameS.gameID) + "&fromDate=" + fromDate + "&toDate=" + toDate;
            Debug.Log(path);
            WWW request= new WWW(path);
            // The panel is activated first, because a coroutine cannot start on an inactive
            // object; the coroutine then polls the request each frame.
            gameObject.SetActive(true);
            StartCoroutine(LoadData(request));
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
        /// Mirrors OnHistoryClicked for the report tab: the same today-only date pair, a
        /// player-games request with no game name, and LoadReportData to handle the reply.
        /// </summary>
        void OnReportClicked()
        {
            gameS.PlayMusic(GameUtil.Music.CHIPS);
            EnablePanel(PanelState.REPORT, true);
            reportloadingpanel.SetActive(true);

            DateTime date1970 = new DateTime(1970, 1, 1);
            TimeSpan sinceEpoch = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day) - date1970;
            string fromDate = sinceEpoch.TotalMilliseconds.ToString("####");
            string toDate = sinceEpoch.TotalMilliseconds.ToString("####");

            WWW request = new WWW("https://games.example/Admin/api/playerGames.php?username=" + EscapeQueryValue(GameController.Instance.userName) + "&fromDate=" + fromDate + "&toDate=" + toDate);
            gameObject.SetActive(true);
            StartCoroutine(LoadReportData(request));
        }
        #region Report methods
        /// <summary>
        /// Queries the report endpoint with the dates picked in the two calendars. The view button
        /// stays disabled until LoadReportData finishes or the request fails, so this button cannot
        /// start overlapping requests.
        /// </summary>
        public void OnViewReportPressed()
        {
            gameS.PlayMusic(GameUtil.Music.INFO_BTN);
            reportViewBtn.interactable = false;
            reportCalender0.transform.GetChild(0).gameObject.SetActive(false);
            reportCalender1.transform.GetChild(0).gameObject.SetActive(false);
			
            string fromDate = reportCalender0.date;
            string toDate = reportCalender1.date;

            WWW request = new WWW("https://games.example/Admin/api/playerGames.php?username=" + EscapeQueryValue(GameController.Instance.userName) + "&fromDate=" + EscapeQueryValue(fromDate) + "&toDate=" + EscapeQueryValue(toDate));
            StartCoroutine(LoadReportData(request));
        }

        /// <summary>
        /// Converts any value to a string and percent-encodes it with Uri.EscapeDataString, so
        /// characters such as &amp; or = cannot break the query; a null value becomes an empty
        /// parameter.
        /// </summary>
        private static string EscapeQueryValue(object value)
        {
            return Uri.EscapeDataString(Convert.ToString(value));
        }
        
        
        void OnPrintReport()
        {
            
        }
        

        /// <summary>
        /// Waits one frame at a time until the request is done. On an error it only hides the
        /// loading panel and re-enables the view button, leaving the previous report rows in place.
        /// </summary>
        IEnumerator LoadReportData(WWW request)
        {
            while(!request.isDone)
                yield return null;
            if (!string.IsNullOrEmpty(request.error))
            {
                reportloadingpanel.SetActive(false);
                reportViewBtn.interactable = true;
                yield break;
            }

            JsonData jsonObject = JsonMapper.ToObject(jsonData(request));
			
            reportHistory.Clear();

            var reportDate = DateTime.Now.ToString("dd-MM-yyyy");
            // Each field is cast to int before being widened to double, so the reply must hold
            // these six counters as integers; the row is dated with today's local date, not the
            // requested range.
            double playedChips = (int) jsonObject["playedChips"];
            double wonChips = (int) jsonObject["winChips"];
            double claimedChips = (int) jsonObject["claimedChips"];
            double unClaimedChips = (int) jsonObject["unClaimedChips"];
            double stokezPoints = (int) jsonObject["stokezPoints"];
            double ntp = (int) jsonObject["ntp"];
            reportHistory.Add(new GameUtil.ReportObject(reportDate,playedChips,wonChips,claimedChips,unClaimedChips,stokezPoints,ntp));
            
            PrepareReport();
            
            reportViewBtn.interactable = true;
        }
        
        /// <summary>
        /// Clearing before populating keeps rows from piling up across repeated requests.
        /// </summary>
        private void PrepareReport()
        {
            ClearReportObjects(reportCont);
			
            PopulateReport(reportHistory);
        }
        
        /// <summary>
        /// Rows live under the first child of the container's first child, the same object that
        /// PopulateReport sizes and parents rows to. Unity's Destroy is deferred to the end of the
        /// frame, so old rows still exist while new ones are added in that frame.
        /// </summary>
        private void ClearReportObjects(GameObject reportContainer)
        {
            foreach (Transform child in reportContainer.transform.GetChild(0).GetChild(0))
            {
                Destroy(child.gameObject);
            }
        }
        
        private void PopulateReport(List<GameUtil.ReportObject> reportList)
        {
            // Width comes from the content object and height from the report prefab. The content
            // is then resized to (height + 10) per row; for example, a 40-high prefab and one row
            // give 50.
            Vector2 itemSize = new Vector2(reportCont.transform.GetChild(0).GetChild(0).GetComponent<RectTransform>().sizeDelta.x, reportPrefab.GetComponent<RectTransform>().sizeDelta.y);
            
            Debug.Log("count: " + reportList.Count);
            reportCont.transform.GetChild(0).GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(itemSize.x, (itemSize.y+ 10)* reportList.Count);
			
            #region Populate with received report
            
            foreach (var report in reportList)
            {
                GameObject reportObject = Instantiate(reportPrefab);
                reportObject.transform.SetParent(reportCont.transform.GetChild(0).GetChild(0), false);
                
                // Each row fills itself through its ReportItem_JJ component, so the report prefab
                // must carry that component.
                reportObject.GetComponent<ReportItem_JJ>().UpdateReport(report);
            }
            #endregion
            reportloadingpanel.SetActive(false);
        }
        #endregion
        /// <summary>
        /// Parses a history reply into GameUtil.GameHistory records, replacing
        /// GameController.Instance.gameHistory, then rebuilds the rows. On a request error only the
        /// loading panel is hidden, and the earlier list and rows stay.
        /// </summary>
        IEnumerator LoadData(WWW request)
        {
            while(!request.isDone)
                yield return null;
            if (!string.IsNullOrEmpty(request.error))
            {
                historyloadingpanel.SetActive(false);
                yield break;
            }

            JsonData jsonObject = JsonMapper.ToObject(jsonData(request));
            
            // The shared history list is cleared before parsing, so any other reader sees it empty
            // until this loop refills it.
            GameController.Instance.gameHistory.Clear();
            totalCurrentEntry = 0;
			
            #region Stats History

            JsonData data = jsonObject["data"];
            int totalEntries = (int) jsonObject["totalCount"];
            totalPages = 0;
            Debug.Log(totalEntries + " total entrys");
            // Ceiling division of totalCount by 200. With 450, the loop adds 2 and leaves 50, and
            // the remainder adds 1 more, giving 3; 400 gives 2 and 0 gives 0.
            while (totalEntries > 200)
            {
                totalPages += 1;
                totalEntries -= 200;
            }

            if (totalEntries > 0)
            {
                totalPages += 1;
            }

            for (int i = 0; i < data.Count; i++)
            {
                int playedChips = (int) data[i]["playedChips"];
                int winChips = (int) data[i]["winChips"];
                int gameId = (int) data[i]["gameId"];
                int spinCount = (int) data[i]["bonusSpinVal"];
                string luckyNo = (string) data[i]["luckyNo"];

                List<GameUtil.Bets> nonSequenceBets = new List<GameUtil.Bets>();
                List<GameUtil.Bets> sequenceBets = new List<GameUtil.Bets>();
                List<GameUtil.Bets> specificBets = new List<GameUtil.Bets>();

                // The numeric game ID is split after half its digits, rounded down, and
                // gameS.gameIDMark is inserted there: 123456 becomes "123" + mark + "456", and
                // 12345 becomes "12" + mark + "345".
                string gameIDStr = gameId.ToString();
                int length = gameIDStr.Length / 2;

                string datepart = gameIDStr.Substring(0, length);
                string gameidpart = gameIDStr.Substring(length, gameIDStr.Length - length);
                gameIDStr = datepart + gameS.gameIDMark + gameidpart;

                for (int j = 0; j < data[i]["bets"].Count; j++)
                {
                    string seatNo = (string) data[i]["bets"][j]["seatNo"];
                    int chips = (int) data[i]["bets"][j]["chips"];
                    double prize = (int) data[i]["bets"][j]["prize"];
                    GameUtil.Bets bet = new GameUtil.Bets(seatNo, chips, prize);
                    // Bets are bucketed by a seatNo length of 1, 2 or 3 characters; a seatNo of
                    // any other length goes into no list.
                    if (seatNo.Length == 1)
                    {
                        nonSequenceBets.Add(bet);
                    }
                    else if(seatNo.Length == 2)
                    {
                        sequenceBets.Add(bet);
                    }
                    else if (seatNo.Length == 3)
                    {
                        specificBets.Add(bet);
                    }
                }

                // Each bucket is sorted by seatNo with string comparison; all seats within one
                // bucket have the same length.
                nonSequenceBets.Sort((x, y) => x.seatNo.CompareTo(y.seatNo));
                sequenceBets.Sort((x, y) => x.seatNo.CompareTo(y.seatNo));
                specificBets.Sort((x, y) => x.seatNo.CompareTo(y.seatNo));
                List<GameUtil.GroupBets> groupBetList = new List<GameUtil.GroupBets>();
                for (int j = 0; j < data[i]["groupBets"].Count; j++)
                {
                    string group = (string) data[i]["groupBets"][j]["group"];
                    string seatNo = (string) data[i]["groupBets"][j]["seatNo"];
                    int chips = (int) data[i]["groupBets"][j]["chips"];
                    // Prize values, here and in the bets loop, are read as int and stored as
                    // double.
                    double prize = (int) data[i]["groupBets"][j]["prize"];

                    GameUtil.GroupBets groupBet = new GameUtil.GroupBets(group, seatNo, chips, prize);
                    groupBetList.Add(groupBet);
                }

                GameUtil.GameHistory gameHistory = new GameUtil.GameHistory(playedChips, winChips, gameIDStr, spinCount,
                    luckyNo, nonSequenceBets,sequenceBets, specificBets, groupBetList);
                GameController.Instance.gameHistory.Add(gameHistory);
            }
            PrepareGameHistory();
            #endregion
        }

        private void PrepareGameHistory()
        {
            ClearGameHistory(gameHistoryCont);
			
            PopulateGameHistory(GameController.Instance.gameHistory);
        }
        
        private void ClearGameHistory(GameObject gameHistoryContainer)
        {
            foreach (Transform child in gameHistoryContainer.transform.GetChild(0).GetChild(0))
            {
                Destroy(child.gameObject);
            }
        }

        /// <summary>
        /// Builds one row per record, numbered from 1. It also sums played chips, won chips and
        /// played minus won over all rows for the three total labels.
        /// </summary>
        void PopulateGameHistory(List<GameUtil.GameHistory> gameHistoryList)
        {
            int i = 0;
            int totalPlayed = 0;
            int totalWon = 0;

            int finalTotalP = 0;
            

            // Row height is fixed at 50 here, whatever the prefab's height; the content height
            // becomes 60 per row, so 4 records give 240.
            Vector2 itemSize = new Vector2(gameHistoryCont.transform.GetChild(0).GetChild(0).GetComponent<RectTransform>().sizeDelta.x, 50);

            Debug.Log("count: " + gameHistoryList.Count);
            gameHistoryCont.transform.GetChild(0).GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(itemSize.x, (itemSize.y * gameHistoryList.Count + gameHistoryList.Count*10));
			
            #region Populate with received history
            
            foreach (var gameHistory in gameHistoryList)
            {
                GameObject historyItem = Instantiate(historyPrefab);
                historyItem.transform.SetParent(gameHistoryCont.transform.GetChild(0).GetChild(0), false);
                
                historyItem.GetComponent<HistoryItem_FC>().UpdateHistory(i + 1, gameHistory);

                totalPlayed += gameHistory.playedChips;
                totalWon += gameHistory.winChips;

                // Played 100 and won 30 adds 70; a round where won exceeds played lowers this
                // total.
                finalTotalP += gameHistory.playedChips - gameHistory.winChips;

                // Rows are named by index: 0H, 1H, and so on.
                historyItem.name = i + "H";
                historyItem.GetComponent<RectTransform>().localScale = new Vector3(1,1,1);
                // Rows are placed by hand at x 50, stepping down by the prefab's own height plus
                // 10; a 50-high prefab puts rows at y 0, -60 and -120.
                historyItem.transform.localPosition = new Vector3(50, -(i * historyItem.GetComponent<RectTransform>().sizeDelta.y + (i*10)), 0);

                i++;
            }


            #endregion


            // Total labels are optional; Unity's overloaded bool check skips any that are
            // unassigned or destroyed.
            if (playTotalT)
            {
                playTotalT.text = totalPlayed.ToString();
            }

            if (wonTotalT)
            {
                wonTotalT.text = totalWon.ToString();
            }

            if (endPTotalT)
            {
                endPTotalT.text = finalTotalP.ToString();
            }
            historyloadingpanel.SetActive(false);
        }
        
        #region Gameplay

        /// <summary>
        /// Returns the response text once the request is done. Both callers only call it after
        /// their wait loop, so they always get the text rather than the fallback string.
        /// </summary>
        private string jsonData(WWW request)
        {
            if (request.isDone)
                return request.text;

            return "not loaded";
        }
        
        private enum PanelState { HISTORY, RESULT, RULES, REPORT }
        /// <summary>
        /// Deactivates all four panels and gives every tab button the disabled sprite before
        /// enabling the chosen one, so at most one panel is visible and one tab highlighted. With
        /// enable false no panel shows, but the chosen button still gets the enabled sprite.
        /// </summary>
        void EnablePanel(PanelState panelState, bool enable)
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
        /// Opening always lands on the history tab and sends a fresh history request.
        /// </summary>
        internal void EnablePanel(bool enable)
        {
            gameObject.SetActive(enable);
            if (enable)
            {
                OnHistoryClicked(false);
            }
        }
        #endregion
    }
}
