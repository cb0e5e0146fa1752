/*
 * Drives a four-tab info panel (history, result, rules, report) that sits under a GameJJ. Awake
 * wires the tab buttons, and each tab handler calls EnablePanel, which hides every panel and
 * resets every tab sprite before showing the chosen one. The history and report tabs send WWW
 * requests and start coroutines that poll until the request is done. They parse the JSON with
 * LitJson into GameController.Instance.gameHistory or reportHistory, then clear and rebuild the
 * scroll content from prefabs. Opening the panel through EnablePanel(true) always lands on the
 * history tab and starts its fetch; closing it deactivates the whole object.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using Aptitude;
using FC1;
using SFSLitJson;

public class InfoPanel_JJ : MonoBehaviour
{
	/// <summary>
	/// Cleared and refilled with exactly one entry on each successful report load.
	/// </summary>
	public List<GameUtil.ReportObject> reportHistory = new List<GameUtil.ReportObject>();

	/// <summary>
	/// Each value maps to one panel and one tab button in EnablePanel.
	/// </summary>
	enum PanelState
	{
		HISTORY,
		RESULT,
		RULES,
		REPORT,
	}

	/// <summary>
	/// Searches the parent hierarchy on every access rather than caching, so a GameJJ must exist
	/// above this object before any tab handler runs.
	/// </summary>
	GameJJ gameS
	{
		get { return GetComponentInParent<GameJJ>(); }
	}

	[Space]
	public Button closeBtn;

	[Header("Buttons")]
	public Button historyBtn;
	public Button resultBtn;
	public Button rulesBtn;
	public Button reportBtn;

	[Header("Sprite")]
	public Sprite enableBtnBg;
	public Sprite disableBtnBg;

	[Header("Panels")]
	public GameObject historyPanel;
	public GameObject resultPanel;
	public GameObject rulesPanel;
	public GameObject reportPanel;

	[Header("Loading panels")]
	public GameObject historyloadingpanel;
	public GameObject reportloadingpanel;

	[Header("Prefabs")]
	public GameObject historyPrefab;
	public GameObject resultPrefab;
	public GameObject reportPrefab;

	[Header("Constants")]
	public GameObject gameHistoryCont;
	public GameObject resultCont;
	public GameObject reportCont;
	public Text playTotalT;
	public Text wonTotalT;
	public Text endPTotalT;

	/// <summary>
	/// Set by LoadData as the number of 200-entry pages in the server's totalCount.
	/// </summary>
	public int totalPages;
	public int currentpageNumber;
	/// <summary>
	/// Reset to 0 at the start of each history load.
	/// </summary>
	public int totalCurrentEntry;
	public int currentOffset;

	public Button reportViewBtn;

	public CalendarController reportCalender0;
	public CalendarController reportCalender1;

	public bool draw;


	/// <summary>
	/// Clears runtime listeners on the four tab buttons before adding them; the view and close
	/// buttons get theirs without clearing.
	/// </summary>
	void Awake()
	{
		historyBtn.onClick.RemoveAllListeners();
		resultBtn.onClick.RemoveAllListeners();
		rulesBtn.onClick.RemoveAllListeners();
		reportBtn.onClick.RemoveAllListeners();

		historyBtn.onClick.AddListener(OnHistoryClicked);
		resultBtn.onClick.AddListener(OnResultClicked);
		rulesBtn.onClick.AddListener(OnRuleClicked);
		reportBtn.onClick.AddListener(OnReportClicked);

		reportViewBtn.onClick.AddListener(OnViewReportPressed);

		// Close routes through the bool overload, which deactivates the whole panel object.
		closeBtn.onClick.AddListener(() => {
			EnablePanel(false);
		});
	}

	/// <summary>
	/// Selects the history tab and shows its loading overlay, which PopulateGameHistory or the
	/// error path of LoadData hides again.
	/// </summary>
	void OnHistoryClicked()
	{
		gameS.PlayMusic(GameUtil.Music.CHIPS);
		EnablePanel(PanelState.HISTORY, true);
		historyloadingpanel.SetActive(true);

		// fromDate and toDate get the same value: local midnight of today in whole milliseconds
		// since 1970-01-01. The "####" format drops the fraction, so one day after the epoch gives
		// "86400000".
		DateTime Jan1st1970 = new DateTime(1970, 1, 1);
		TimeSpan Date1TimeSpan = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day) - Jan1st1970;
		string fromDate = Date1TimeSpan.TotalMilliseconds.ToString("####");
		string toDate = Date1TimeSpan.TotalMilliseconds.ToString("####");
		Debug.Log(fromDate + " " + toDate);
		historyloadingpanel.SetActive(true);
		string url = "https://game-portal.example/Admin/api/gameHistory.php?username="+GameController.Instance.userName+"&gameName="+gameS.gameID+"&fromDate="+ fromDate + "&toDate="+toDate;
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
	/// Same flow as the history tab but for the report tab; the result goes through LoadReportData.
	/// </summary>
	void OnReportClicked()
	{
		gameS.PlayMusic(GameUtil.Music.CHIPS);
		EnablePanel(PanelState.REPORT, true);

		reportloadingpanel.SetActive(true);

		DateTime Jan1st1970 = new DateTime(1970, 1, 1);
		TimeSpan Date1TimeSpan = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day) - Jan1st1970;
		string fromDate = Date1TimeSpan.TotalMilliseconds.ToString("####");
		string toDate = Date1TimeSpan.TotalMilliseconds.ToString("####");

		WWW www = new WWW("https://game-portal.example/Admin/api/playerGames.php?username="+GameController.Instance.userName+"&fromDate="+fromDate+"&toDate=" + toDate);

		StartCoroutine(LoadReportData(www));
		gameObject.SetActive(true);


	}

	/// <summary>
	/// Disables the view button until LoadReportData re-enables it on both its error and success
	/// paths, and hides each calendar's first child. The calendars' date strings go into the query
	/// as they stand, unlike the millisecond values the tab handlers send.
	/// </summary>
	public void OnViewReportPressed()
	{
		gameS.PlayMusic(GameUtil.Music.INFO_BTN);
		reportViewBtn.interactable = false;

		reportCalender0.transform.GetChild(0).gameObject.SetActive(false);
		reportCalender1.transform.GetChild(0).gameObject.SetActive(false);

		string selectedDate0 = reportCalender0.date;
		string selectedDate1 = reportCalender1.date;


		WWW www = new WWW("https://game-portal.example/Admin/api/playerGames.php?username="+GameController.Instance.userName+"&fromDate=" + selectedDate0 + "&toDate="+selectedDate1);

		StartCoroutine(LoadReportData(www));
	}

	void OnPrintReport()
	{

	}

	/// <summary>
	/// Polls once per frame until the request finishes. On error it hides the loading overlay and
	/// restores the view button.
	/// </summary>
	IEnumerator LoadReportData(WWW www)
	{
		Debug.Log(www.url);
		while (!www.isDone)
		{
			yield return null;
		}
		if (!string.IsNullOrEmpty(www.error))
		{
			reportloadingpanel.SetActive(false);
			reportViewBtn.interactable = true;
			yield break;
		}

		// The six keys read below must be present at the top level and hold integers for the (int)
		// casts; each is then widened to double.
		JsonData rObjs = JsonMapper.ToObject(jsonData(www));

		reportHistory.Clear();
		// The row's date is the current local date in dd-MM-yyyy, whatever range was requested.
		string timeStamp = DateTime.Now.ToString("dd-MM-yyyy");
		double playChips = (int)rObjs["playedChips"];
		double wonChips = (int)rObjs["winChips"];
		double claimedChips = (int)rObjs["claimedChips"];
		double unclaimedChips = (int)rObjs["unClaimedChips"];
		double stockezPoint = (int)rObjs["stokezPoints"];
		double ntpPoint = (int)rObjs["ntp"];

		reportHistory.Add(new GameUtil.ReportObject(timeStamp, playChips, wonChips, claimedChips, unclaimedChips, stockezPoint, ntpPoint));

		PrepareReport();
		reportViewBtn.interactable = true;
	}

	/// <summary>
	/// Clearing before populating keeps rows from piling up across repeated loads.
	/// </summary>
	void PrepareReport()
	{
		ClearReportObjects(reportCont);
		PopulateReport(reportHistory);
	}

	/// <summary>
	/// Rows live under the container's first grandchild. Destroy is deferred to the end of the
	/// frame, so destroying while iterating the children does not disturb the loop.
	/// </summary>
	void ClearReportObjects(GameObject reportContainer)
	{
		foreach (Transform child in reportContainer.transform.GetChild(0).GetChild(0))
		{
			GameObject.Destroy(child.gameObject);
		}
	}

	/// <summary>
	/// Keeps the content's width and sets its height to (prefab height + 10) per row; for example,
	/// a 60-unit prefab and one row give 70. It hides the report loading overlay when done.
	/// </summary>
	void PopulateReport(List<GameUtil.ReportObject> reportList)
	{
		//Populate report list using report prefab
		Vector2 itemDimensions = new Vector2(reportCont.transform.GetChild(0).GetChild(0).GetComponent<RectTransform>().sizeDelta.x, reportPrefab.GetComponent<RectTransform>().sizeDelta.y);

		Debug.Log("count: " + reportList.Count);
		reportCont.transform.GetChild(0).GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(itemDimensions.x, (itemDimensions.y + 10) * reportList.Count);

		foreach (GameUtil.ReportObject reportObj in reportList)
		{
			GameObject reportItem = Instantiate(reportPrefab);
			reportItem.transform.SetParent(reportCont.transform.GetChild(0).GetChild(0), false);
			reportItem.GetComponent<ReportItem_JJ>().UpdateReport(reportObj);
		}
		reportloadingpanel.SetActive(false);
	}

	/// <summary>
	/// Polls until done and bails out on error, hiding the overlay. On success it replaces the
	/// shared GameController.Instance.gameHistory list with the rows under "data".
	/// </summary>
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

		JsonData history = JsonMapper.ToObject(jsonData(www));
		GameController.Instance.gameHistory.Clear();
		totalCurrentEntry = 0;

		int playedChips, winChips;
		int gameId;
		int bonusSpinVal;
		string resluckyNo;


		JsonData OBJs = history["data"];
		var totalEntrys = (int)history["totalCount"];
		totalPages = 0;
		Debug.Log(totalEntrys + " total entrys");
		// Ceiling division by 200: 450 gives 3 pages (250, then 50 left), 400 gives 2, and 0 gives
		// 0. Only the rows in "data" are shown, whatever the page count.
		while (totalEntrys > 200)
		{
			totalPages++;
			totalEntrys -= 200;
		}
		if (totalEntrys > 0)
		{
			totalPages++;
		}

		for (int i = 0; i < OBJs.Count; i++)
		{
			playedChips = (int)OBJs[i]["playedChips"];
			winChips = (int)OBJs[i]["winChips"];
			gameId = (int)OBJs[i]["gameId"];
			bonusSpinVal = (int)OBJs[i]["bonusSpinVal"];
			resluckyNo = (string)OBJs[i]["luckyNo"]; 

			List<GameUtil.Bets> bets1k = new List<GameUtil.Bets>();
			List<GameUtil.Bets> bets100 = new List<GameUtil.Bets>();
			List<GameUtil.Bets> bets10 = new List<GameUtil.Bets>();
			// Bets are split by the length of their seat string; any seat string with a length
			// other than 1 to 3 is dropped.
			for (int j = 0; j < OBJs[i]["bets"].Count; j++)
			{
				string seatNo = (string)OBJs[i]["bets"][j]["seatNo"];
				int chips = (int)OBJs[i]["bets"][j]["chips"];
				double prize = (int)OBJs[i]["bets"][j]["prize"];

				GameUtil.Bets bet = new GameUtil.Bets(seatNo, chips, prize);


				if (seatNo.Length == 1)//"1k"
				{
					bets1k.Add(bet);
				}
				else if (seatNo.Length == 2)//"100"
				{
					bets100.Add(bet);
				}
				else if (seatNo.Length == 3)//"10"
				{
					bets10.Add(bet);
				}
			}

			//sort all the bets acc to seat number
			bets1k.Sort(delegate(GameUtil.Bets x, GameUtil.Bets y) {
				return x.seatNo.CompareTo(y.seatNo);
			});
			bets100.Sort(delegate(GameUtil.Bets x, GameUtil.Bets y) {
				return x.seatNo.CompareTo(y.seatNo);
			});
			bets10.Sort(delegate(GameUtil.Bets x, GameUtil.Bets y) {
				return x.seatNo.CompareTo(y.seatNo);
			});

			List<GameUtil.GroupBets> groupBets = new List<GameUtil.GroupBets>();
			for (int j = 0; j < OBJs[i]["groupBets"].Count; j++)
			{
				string group = (string)OBJs[i]["groupBets"][j]["group"];
				string seatNo = (string)OBJs[i]["groupBets"][j]["seatNo"];
				int chips = (int)OBJs[i]["groupBets"][j]["chips"];
				double prize = (int)OBJs[i]["groupBets"][j]["prize"];

				GameUtil.GroupBets groupBet = new GameUtil.GroupBets(group, seatNo, chips, prize);
				groupBets.Add(groupBet);
			}
			// Inserts "JJ" in the middle of the numeric game id: 12345 has half 2 and becomes
			// "12JJ345", while a single digit 7 becomes "JJ7".
			string resultString = gameId.ToString();
			int half = resultString.Length / 2;
			string first = resultString.Substring(0, half);
			string lastHalf = resultString.Substring(half, resultString.Length-half);
			resultString = first+"JJ"+lastHalf;
			GameUtil.GameHistory gameH = new GameUtil.GameHistory(playedChips, winChips, resultString, bonusSpinVal, resluckyNo, bets1k, bets100, bets10, groupBets);
			GameController.Instance.gameHistory.Add(gameH);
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
			GameObject.Destroy(child.gameObject);
		}
	}

	/// <summary>
	/// Numbers rows from 1 and sums played, won, and played minus won across all entries; for
	/// example, played 100 and won 30 adds 70 to the third total. Each row is named "0H", "1H" and
	/// so on.
	/// </summary>
	void PopulateGameHistory(List<GameUtil.GameHistory> gameHistoryList)
	{
		int sNo = 0;
		int totalPlay = 0;
		int totalWon = 0;
		int totalEndP = 0;
		Vector2 itemDimensions = new Vector2(gameHistoryCont.transform.GetChild(0).GetChild(0).GetComponent<RectTransform>().sizeDelta.x, historyPrefab.GetComponent<RectTransform>().sizeDelta.y);
		Debug.Log("count: " + gameHistoryList.Count);
		// Content height is (prefab height + 10) per row, as the rows are placed below.
		gameHistoryCont.transform.GetChild(0).GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(itemDimensions.x, (itemDimensions.y + 10) * gameHistoryList.Count);

		foreach (GameUtil.GameHistory gameHistoryObj in gameHistoryList)
		{
			GameObject historyItem = Instantiate(historyPrefab);
			historyItem.transform.SetParent(gameHistoryCont.transform.GetChild(0).GetChild(0), false);
			historyItem.GetComponent<HistoryItem_JJ>().UpdateHistory(sNo + 1, gameHistoryObj);

			totalPlay += gameHistoryObj.playedChips;
			totalWon += gameHistoryObj.winChips;

			var resTEP = gameHistoryObj.playedChips - gameHistoryObj.winChips;
			totalEndP += resTEP;

			historyItem.name = sNo + "H";
			historyItem.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);

			// Places row sNo at x 50 and y -sNo*(height+10); for example, with a 60-unit row the
			// third row (sNo 2) sits at -140.
			historyItem.transform.localPosition = new Vector3(50, (-sNo * historyItem.GetComponent<RectTransform>().sizeDelta.y) + (-sNo * 10));


			sNo++;
		}
		// The total fields are optional; Unity's implicit bool on an object skips any that are
		// unassigned.
		if (playTotalT)
		{
			playTotalT.text = totalPlay.ToString();
		}
		if (wonTotalT)
		{
			wonTotalT.text = totalWon.ToString();
		}
		if (endPTotalT)
		{
			endPTotalT.text = totalEndP.ToString();
		}
		
		historyloadingpanel.SetActive(false);
	}

	/// <summary>
	/// Callers reach this only after polling isDone, so in practice it returns the response text.
	/// </summary>
	string jsonData(WWW www)
	{
		if (www.isDone)
		{
			return www.text;
		}
		else
		{
			return "not loaded";
		}
	}

	/// <summary>
	/// Resets all four panels and sprites first, so at most one panel is visible and only the
	/// chosen tab shows the enabled sprite. With enable false, every panel stays hidden but the
	/// chosen tab still gets the enabled sprite.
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
	/// Enabling activates the object first so that OnHistoryClicked can start its coroutine.
	/// Disabling deactivates it, which stops any running load coroutines.
	/// </summary>
	internal void EnablePanel(bool enable)
	{
		gameObject.SetActive(enable);
		if (enable)
		{
			OnHistoryClicked();
		}
	}

	/// <summary>
	/// When draw is ticked, adds an FC1.InfoPanel_FC and copies the serialized references across.
	/// It then clears draw so that only one component is added per tick.
	/// </summary>
	void OnDrawGizmos()
	{
		if (draw)
		{
			var rep = this.gameObject.AddComponent<FC1.InfoPanel_FC>();
			rep.closeBtn = closeBtn;
			rep.historyBtn = historyBtn;
			rep.resultBtn = resultBtn;
			rep.rulesBtn = rulesBtn;
			rep.reportBtn = reportBtn;
			rep.enableBtnBg = enableBtnBg;
			rep.disableBtnBg = disableBtnBg;
			rep.historyPanel = historyPanel;
			rep.resultPanel = resultPanel;
			rep.rulesPanel = rulesPanel;
			rep.reportPanel = reportPanel;
			rep.historyloadingpanel = historyloadingpanel;
			rep.reportloadingpanel = reportloadingpanel;
			rep.historyPrefab = historyPrefab;
			rep.resultPrefab = resultPrefab;
			rep.reportPrefab = reportPrefab;
			rep.gameHistoryCont = gameHistoryCont;
			rep.reportCont = reportCont;
			rep.resultCont = resultCont;
			rep.reportViewBtn = reportViewBtn;
			rep.reportCalender0 = reportCalender0;
			rep.reportCalender1 = reportCalender1;
			draw = false;
		}


	}

}
