/*
 * Runs the game's tabbed info window, where five buttons switch among the pay slip, history,
 * result, rules and report panels. The active button gets one sprite and the rest get another. The
 * history and report tabs start web requests carrying the user name and a date range, poll them in
 * coroutines, parse the JSON with LitJson and rebuild scroll content from prefabs. History entries
 * are stored in GameController.Instance.gameHistory and report rows in reportHistory before being
 * drawn. Opening the window through EnablePanel(true) always loads history.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GameUtil;
using RT1;
using SFSLitJson;
using Aptitude;

public class InfoPanel_TC : MonoBehaviour
{
	enum PanelState { PAYSLIP, HISTORY, RESULT, RULES, REPORT }

	/// <summary>
	/// This is found through GetComponentInParent on every access, so the panel must be under a
	/// GameTC.
	/// </summary>
	GameTC gameS { get { return GetComponentInParent<GameTC>(); } }

	[Space]
	public Button closeBtn;

	[Header("Buttons")]
	public Button paySlipBtn;
	public Button historyBtn;
	public Button resultBtn;
	public Button rulesBtn;
	public Button reportBtn;

	[Header("Sprite")]
	public Sprite enableBtnBg;
	public Sprite disableBtnBg;

	[Header("Panels")]
	public GameObject paySlipPanel;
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
	public GameObject reportCont;
	public GameObject resultCont;
	public Text playTotalT;
	public Text wonTotalT;
	public Text endPTotalT;
	/// <summary>
	/// LoadData sets this to the number of 200-entry pages in the reported total.
	/// </summary>
	public int totalPages;
	public int currentpageNumber;
	public int totalCurrentEntry;
	public int currentOffset;

	public Button reportViewBtn;
	public CalendarController reportCalender0;
	public CalendarController reportCalender1;

	void Awake()
	{
		// Clearing listeners set in the Inspector ensures each tab button runs only the handler
		// added below.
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
		// Closing goes through EnablePanel(bool), which deactivates the whole window.
		closeBtn.onClick.AddListener(() =>
		{
			EnablePanel(false);
		});
	}

	void OnPaySlipClicked()
	{
		gameS.PlayMusic(Music.CHIPS);
		EnablePanel(PanelState.PAYSLIP, true);
	}

	void OnHistoryClicked()
	{
		gameS.PlayMusic(Music.CHIPS);
		EnablePanel(PanelState.HISTORY, true);
		historyloadingpanel.SetActive(true);
		// The range is today's local midnight in milliseconds since 1970, with both ends holding
		// the same value, e.g. two days after the origin gives 172800000.
		System.DateTime origin = new System.DateTime(1970, 1, 1);
		System.DateTime now = System.DateTime.Now;
		var currDate = new System.DateTime(now.Year, now.Month, now.Day);
		System.TimeSpan diff = currDate - origin;
		string date1 = diff.TotalMilliseconds.ToString("####");
		string date2 = diff.TotalMilliseconds.ToString("####");
		Debug.Log(date1 + " " + date2);
		historyloadingpanel.SetActive(true);
		// The query carries the user name, the game id and the range, and LoadData waits for the
		// request to finish.
		string _url = "https://games.example/Admin/api/gameHistory.php?username=" + GameController.Instance.userName + "&gameName=" + gameS.gameID + "&fromDate=" + date1 + "&toDate=" + date2;
		Debug.Log(_url);
		WWW url = new WWW(_url);
		StartCoroutine(LoadData(url));
		gameObject.SetActive(true);
	}

	void OnResultClicked()
	{
		gameS.PlayMusic(Music.CHIPS);
		EnablePanel(PanelState.RESULT, true);
	}

	void OnRuleClicked()
	{
		gameS.PlayMusic(Music.CHIPS);
		EnablePanel(PanelState.RULES, true);
	}

	void OnReportClicked()
	{
		gameS.PlayMusic(Music.CHIPS);
		EnablePanel(PanelState.REPORT, true);
		reportloadingpanel.SetActive(true);
		System.DateTime origin = new System.DateTime(1970, 1, 1);
		System.DateTime now = System.DateTime.Now;
		var currDate = new System.DateTime(now.Year, now.Month, now.Day);
		System.TimeSpan diff = currDate - origin;
		// The report request uses the same midnight range as the history request, but its query
		// has no game id.
		string date1 = diff.TotalMilliseconds.ToString("####");
		string date2 = diff.TotalMilliseconds.ToString("####");
		WWW url = new WWW("https://games.example/Admin/api/playerGames.php?username=" + GameController.Instance.userName + "&fromDate=" + date1 + "&toDate=" + date2);
		StartCoroutine(LoadReportData(url));
		gameObject.SetActive(true);
	}

	public void OnViewReportPressed()
	{
		gameS.PlayMusic(Music.INFO_BTN);

		// The view button stays disabled until LoadReportData reaches its error branch or its end.
		reportViewBtn.interactable = false;
		reportCalender0.transform.GetChild(0).gameObject.SetActive(false);
		reportCalender1.transform.GetChild(0).gameObject.SetActive(false);

		// The calendar dates go into the query in their string form, unlike the millisecond values
		// used by OnReportClicked.
		var fromDate = reportCalender0.date;
		var toDate = reportCalender1.date;

		WWW url = new WWW("https://games.example/Admin/api/playerGames.php?username=" + GameController.Instance.userName + "&fromDate=" + fromDate + "&toDate=" + toDate);

		StartCoroutine(LoadReportData(url));
	}

	void OnPrintReport()
	{

	}

	/// <summary>
	/// Polls the request once per frame until it is done; on error it hides the loading panel and
	/// re-enables the view button, leaving the current report rows in place.
	/// </summary>
	IEnumerator LoadReportData(WWW url)
	{
		Debug.Log(url.url);
		while (!url.isDone)
			yield return null;
		if (!string.IsNullOrEmpty(url.error))
		{
			reportloadingpanel.SetActive(false);
			reportViewBtn.interactable = true;
			yield break;
		}

		// The response must hold integer fields for played, won, claimed and unclaimed chips,
		// points and ntp; each is cast to int and then widened to double.
		JsonData data = JsonMapper.ToObject(jsonData(url));
		
		// After this step, reportHistory holds exactly one row, stamped with today's local date as
		// day-month-year.
		reportHistory.Clear();
		string date = System.DateTime.Now.ToString("dd-MM-yyyy");
		double total_bet = (int)data["playedChips"];
		double total_win = (int)data["winChips"];
		double claimed_win = (int)data["claimedChips"];
		double unClaimed_win = (int)data["unClaimedChips"];
		double stockez = (int)data["stokezPoints"];
		double ntp = (int)data["ntp"];

		reportHistory.Add(new ReportObject(date, total_bet, total_win, claimed_win, unClaimed_win, stockez, ntp));
		// PopulateReport, called from PrepareReport, hides the report loading panel.
		PrepareReport();
		reportViewBtn.interactable = true;
	}

	void PrepareReport()
	{
		ClearReportObjects(reportCont);
		PopulateReport(reportHistory);
	}

	/// <summary>
	/// Rows live two levels down, under the first child of the container's first child.
	/// </summary>
	void ClearReportObjects(GameObject reportContainer)
	{
		foreach (Transform child in reportContainer.transform.GetChild(0).GetChild(0))
		{
			// Destroy takes effect at the end of the frame, so the old rows are still children
			// while new ones are added in the same frame.
			Destroy(child.gameObject);
		}
	}

	void PopulateReport(List<ReportObject> reportList)
	{
		// Row width comes from the content area and row height comes from the prefab.
		Vector2 prefabSize = new Vector2(reportCont.transform.GetChild(0).GetChild(0).GetComponent<RectTransform>().sizeDelta.x, reportPrefab.GetComponent<RectTransform>().sizeDelta.y);

		Debug.Log("count: " + reportList.Count);
		// Content height is the prefab height plus 10 for each row, e.g. a 40-high prefab with one
		// row gives 50.
		reportCont.transform.GetChild(0).GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(prefabSize.x, (prefabSize.y + 10) * (reportList.Count));
		foreach (ReportObject report in reportList)
		{
			GameObject go = Instantiate(reportPrefab);
			go.transform.SetParent(reportCont.transform.GetChild(0).GetChild(0), false);
			go.GetComponent<ReportItem_TC>().UpdateReport(report);
		}
		reportloadingpanel.SetActive(false);
	}

	/// <summary>
	/// Polls the history request each frame; on error only the loading panel is hidden and the
	/// stored history is kept.
	/// </summary>
	IEnumerator LoadData(WWW url)
	{
		while (!url.isDone)
			yield return null;
		if (!string.IsNullOrEmpty(url.error))
		{
			historyloadingpanel.SetActive(false);
			yield break;
		}

		JsonData data = JsonMapper.ToObject(jsonData(url));

		// The shared history list is cleared before parsing, so afterwards it holds only this
		// response.
		GameController.Instance.gameHistory.Clear();
		totalCurrentEntry = 0;
		JsonData betData = data["data"];
		int totalCountTemp = (int)data["totalCount"];
		totalPages = 0;
		Debug.Log(totalCountTemp + " total entrys");
		// Counts pages of 200, rounding up: a totalCount of 450 leaves 50 after two pages, so 3; a
		// total of 0 gives 0.
		while (totalCountTemp > 200)
		{
			totalPages++;
			totalCountTemp -= 200;
		}
		if (totalCountTemp > 0)
		{
			totalPages++;
		}
		for (int i = 0; i < betData.Count; i++)
		{
			int playedChips = (int)betData[i]["playedChips"];
			int winChips = (int)betData[i]["winChips"];
			int gameID = (int)betData[i]["gameId"];
			int bonusSpinVal = (int)betData[i]["bonusSpinVal"];
			string luckyNo = (string)betData[i]["luckyNo"];
			List<Bets> _singleBets = new List<Bets>();
			List<Bets> _doubleBets = new List<Bets>();
			List<Bets> _tripleTabBets = new List<Bets>();

			// The displayed id splits the numeric id in half, with the shorter half first for odd
			// lengths, and puts TC between the halves: 12345 becomes 12TC345.
			string gameIDString = gameID.ToString();
			int half = gameIDString.Length / 2;
			string firstHalf = gameIDString.Substring(0, half);
			string secondHalf = gameIDString.Substring(half, gameIDString.Length - half);
			gameIDString = firstHalf + "TC" + secondHalf;
			for (int j = 0; j < betData[i]["bets"].Count; j++)
			{
				string seatNo = (string)betData[i]["bets"][j]["seatNo"];
				int chips = (int)betData[i]["bets"][j]["chips"];
				double prize = (int)betData[i]["bets"][j]["prize"];
				Bets _bets = new Bets(seatNo, chips, prize);
				// The number of seat digits picks the list: one digit is single, two is double and
				// three is triple; seats of any other length are dropped.
				if (seatNo.Length == 1)
				{
					_singleBets.Add(_bets);
				}
				else if (seatNo.Length == 2)
				{
					_doubleBets.Add(_bets);
				}
				else if (seatNo.Length == 3)
				{
					_tripleTabBets.Add(_bets);
				}
			}
			// Each list holds seats of equal length, so string order matches numeric order.
			_singleBets.Sort((x, y) => x.seatNo.CompareTo(y.seatNo));
			_doubleBets.Sort((x, y) => x.seatNo.CompareTo(y.seatNo));
			_tripleTabBets.Sort((x, y) => x.seatNo.CompareTo(y.seatNo));
			List<GroupBets> _groupBets = new List<GroupBets>();
			// Group bets keep the response order along with their group label.
			for (int j = 0; j < betData[i]["groupBets"].Count; j++)
			{
				string group = (string)betData[i]["groupBets"][j]["group"];
				string seatNo = (string)betData[i]["groupBets"][j]["seatNo"];
				int chips = (int)betData[i]["groupBets"][j]["chips"];
				double prize = (int)betData[i]["groupBets"][j]["prize"];
				GroupBets _bets = new GroupBets(group, seatNo, chips, prize);
				_groupBets.Add(_bets);
			}
			GameHistory _history = new GameHistory(playedChips, winChips, gameIDString, bonusSpinVal, luckyNo, _singleBets, _doubleBets, _tripleTabBets, _groupBets);
			GameController.Instance.gameHistory.Add(_history);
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

	void PopulateGameHistory(List<GameHistory> gameHistoryList)
	{
		int index = 0, playedChips = 0, winChips = 0, totalEndPoints = 0;
		Vector2 prefabSize = new Vector2(
			gameHistoryCont.transform.GetChild(0).GetChild(0).GetComponent<RectTransform>().sizeDelta.x,
			50
		);
		Debug.Log("count: " + gameHistoryList.Count);
		// Each row takes its height of 50 plus 10 of spacing, as the rows are placed below.
		gameHistoryCont.transform.GetChild(0).GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(prefabSize.x, (prefabSize.y + 10) * (gameHistoryList.Count));
		foreach (GameHistory gameHistory in gameHistoryList)
		{
			GameObject go = Instantiate(historyPrefab);
			go.transform.SetParent(gameHistoryCont.transform.GetChild(0).GetChild(0), false);
			// Serial numbers shown to the player start at 1.
			go.GetComponent<HistoryItem_TC>().UpdateHistory(index + 1, gameHistory);
			playedChips += gameHistory.playedChips;
			winChips += gameHistory.winChips;
			int endPoint = gameHistory.playedChips - gameHistory.winChips;
			totalEndPoints += endPoint;
			// Rows are named by their zero-based index followed by H.
			go.name = index + "H";
			go.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
			// Each row is placed at x 50 and y = -(index × (row height + 10)) using the prefab's
			// own height, e.g. index 2 with a 50-high row gives -120.
			go.transform.localPosition = new Vector3(50, -(index * go.GetComponent<RectTransform>().sizeDelta.y + (index * 10)), 0);
			++index;
		}
		// Each total text is optional and is written only when assigned.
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
			endPTotalT.text = totalEndPoints.ToString();
		}
		historyloadingpanel.SetActive(false);
	}

	/// <summary>
	/// The callers only reach this after their polling loop has seen isDone.
	/// </summary>
	string jsonData(WWW url)
	{
		if (url.isDone)
		{
			return url.text;
		}
		return "not loaded";
	}

	/// <summary>
	/// Every panel is hidden and every button given the disabled sprite first, so at most one panel
	/// is shown; with enable false, all panels stay hidden but the chosen button still gets the
	/// enabled sprite.
	/// </summary>
	void EnablePanel(PanelState panelState, bool enable)
	{
		paySlipPanel.SetActive(false);
		historyPanel.SetActive(false);
		resultPanel.SetActive(false);
		rulesPanel.SetActive(false);
		reportPanel.SetActive(false);

		paySlipBtn.image.sprite = disableBtnBg;
		historyBtn.image.sprite = disableBtnBg;
		resultBtn.image.sprite = disableBtnBg;
		rulesBtn.image.sprite = disableBtnBg;
		reportBtn.image.sprite = disableBtnBg;

		switch (panelState)
		{
			case PanelState.PAYSLIP:
				paySlipPanel.SetActive(enable);
				paySlipBtn.image.sprite = enableBtnBg;
				break;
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
	/// This overload controls the whole window, and showing it also opens the history tab and
	/// starts a history load.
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
	/// LoadReportData fills this list and PopulateReport draws it.
	/// </summary>
	public List<ReportObject> reportHistory = new List<ReportObject>();
	public bool draw;
	/// <summary>
	/// When draw is set, gizmo drawing adds an InfoPanelRT1 to this object, copies the listed
	/// references onto it and clears the flag so the copy happens once.
	/// </summary>
	private void OnDrawGizmos()
	{
		if (draw)
		{
			InfoPanelRT1 info = gameObject.AddComponent<InfoPanelRT1>();
			info.closeBtn = closeBtn;
			info.historyBtn = historyBtn;
			info.resultBtn = resultBtn;
			info.rulesBtn = rulesBtn;
			info.reportBtn = reportBtn;
			info.enableBtnBg = enableBtnBg;
			info.disableBtnBg = disableBtnBg;
			info.historyPanel = historyPanel;
			info.resultPanel = resultPanel;
			info.rulesPanel = rulesPanel;
			info.reportPanel = reportPanel;
			info.historyloadingpanel = historyloadingpanel;
			info.reportloadingpanel = reportloadingpanel;
			info.historyPrefab = historyPrefab;
			info.resultPrefab = resultPrefab;
			info.reportPrefab = reportPrefab;
			info.gameHistoryCont = gameHistoryCont;
			info.reportCont = reportCont;
			info.resultCont = resultCont;
			info.reportViewBtn = reportViewBtn;
			info.reportCalender0 = reportCalender0;
			info.reportCalender1 = reportCalender1;
			draw = false;
		}
	}
}
