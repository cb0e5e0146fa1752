/*
 * Handles a button for one whole row or column of a grid of ten numbered seats. A click normally
 * sends a bet request for the whole line through the parent GameTC. When the game is in remove
 * mode, the click instead collects the last bet on each of the line's seats and sends one group
 * undo request. Seat keys are built from the digit in the object name, the row/column flag, the
 * section and, for triples, the current tab of the triple tab manager. GetTotalWinAmt uses the
 * same keys to add up values from the game's seatBetDict, and OnError turns two exception types
 * into status messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameUtil;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
public class GroupBtn_TC : MonoBehaviour, IPointerClickHandler
{
	public enum Section { DOUBLE, TRIPLE }
	public bool rowBtn;
	public Section section;
	/// <summary>
	/// These statics are shared by all instances; Awake sets getSection to 2 for DOUBLE and 3 for
	/// TRIPLE from whichever button wakes.
	/// </summary>
	public static int getSection, getTotal_S;

	/// <summary>
	/// The tab is read from the parent GameTC on every access, so it always reflects the tab
	/// showing at the moment of use.
	/// </summary>
	public int tab { get { return gameS.tripleTabManager.currentTab; } }
	public string seatName;
	/// <summary>
	/// This is found with GetComponentInParent on every access, so the button must sit under a
	/// GameTC.
	/// </summary>
	GameTC gameS { get { return GetComponentInParent<GameTC>(); } }

	void Awake()
	{
		GetComponent<Button>().onClick.AddListener(BtnClick);
		// The second character of the object name is the line digit, e.g. a name whose second
		// character is 3 gives "3"; the name needs at least two characters.
		seatName = gameObject.name.Substring(1, 1);
		getSection = section == Section.DOUBLE ? 2 : 3;
	}

	public void BtnClick()
	{
		// In remove mode a click undoes bets and returns before any bet request is sent.
		if (gameS.removeMode)
		{
			gameS.PlayMusic(GameUtil.Music.UNDO);
			UndoBet();
			return;
		}
		gameS.PlayMusic(GameUtil.Music.BUTTON);
		// OnError is passed as the callback for failures of this request.
		gameS.SendBetArrayRequest(section, rowBtn, tab, seatName, OnError);
	}

	private void UndoBet()
	{
		// Keys are the seat numbers that carry a bet; values are the last chip amount placed on
		// each seat.
		Dictionary<string, int> seats = new Dictionary<string, int>();
		string seatNo = null;
		// The line's ten seats are the digits 0 to 9 in the position the button does not fix.
		for (int i = 0; i < 10; i++)
		{
			if (rowBtn)
			{
				switch (section)
				{
					case Section.DOUBLE:
						// A row fixes the tens digit: seatName 3 with i 4 gives 34, formatted as
						// "34"; seatName 0 with i 4 gives "04".
						seatNo = (i + (int.Parse(seatName) * 10)).ToString("D2");
						break;
					case Section.TRIPLE:
						// Triples add the tab as hundreds: tab 2, seatName 3, i 4 gives 234, shown
						// as "234"; tab 0 leaves the value below 100, so D3 pads it, e.g. "034".
						int seatNumber = (tab == 0 ? 0 : tab * 100) + (i + (int.Parse(seatName) * 10));
						seatNo = seatNumber.ToString("D3");
						break;
				}
			}
			else
			{
				switch (section)
				{
					case Section.DOUBLE:
						// A column fixes the units digit: seatName 3 with i 4 gives 43.
						seatNo = ((i * 10) + int.Parse(seatName)).ToString("D2");
						break;
					case Section.TRIPLE:
						int seatNumber = (tab == 0 ? 0 : tab * 100) + ((i * 10) + int.Parse(seatName));
						seatNo = seatNumber.ToString("D3");
						break;
				}
			}
			// Only seats that already carry a bet go into the undo request.
			if (gameS.seatBetDict.ContainsKey(seatNo))
			{
				Button_TC seatBtn = null;
				// GameObject.Find returns only active objects, and the result is used directly, so
				// every seat in seatBetDict needs an active object of that name.
				if (GameObject.Find(seatNo).GetComponent<Button_TC>())
				{
					seatBtn = GameObject.Find(seatNo).GetComponent<Button_TC>();
				}
				// For three-digit seats, the button is taken from under the tab whose id is the
				// first digit, replacing the result of the global search.
				if (seatNo.Length == 3)
				{
					int _tab = int.Parse(seatNo.Substring(0, 1));
					seatBtn = gameS.tripleTabManager.GetTabById(_tab).transform.Find(seatNo).GetComponent<Button_TC>();
				}
				// LastOrDefault gives 0 when the seat has no bet history.
				int lastBet = seatBtn.betHistory.LastOrDefault();
				seats.Add(seatNo, lastBet);
			}
		}
		// A single request is sent with every collected seat, even if none were found.
		gameS.SendUndoGroupBetRequest(seats);
	}

	public void OnPointerClick(PointerEventData eventData)
	{
	}

	public void OnError(Exception e)
	{
		// Other exception types produce no message.
		if(e is NotEnoughCoinsException)
		{
			gameS.UpdateStatusMsg(Constants_TC.NOT_ENOUGH_POINTS);
		}
		if (e is MaxLimitReachedException)
		{
			gameS.UpdateStatusMsg(Constants_TC.MAX_LIMIT_REACHED);
		}
	}

	/// <summary>
	/// Walks the same ten seat keys as UndoBet and adds the seatBetDict value of each seat that has
	/// one; returns 0 when none do.
	/// </summary>
	public int GetTotalWinAmt()
	{
		int totalWinAmt = 0;
		string seatNo = null;

		for (int i = 0; i < 10; i++)
		{
			// Cleared on each pass so that a key from the previous seat is never reused if no
			// section branch matches.
			seatNo = null;
			if (rowBtn)
			{
				if (section == Section.DOUBLE)
				{
					seatNo = (i + (Convert.ToInt32(seatName) * 10)).ToString("D2");
				}
				else if (section == Section.TRIPLE)
				{
					int seatNumber = (tab == 0 ? 0 : tab * 100) + (i + (Convert.ToInt32(seatName) * 10));
					seatNo = seatNumber.ToString("D3");
				}
			}
			else
			{
				if (section == Section.DOUBLE)
				{
					seatNo = ((i * 10) + Convert.ToInt32(seatName)).ToString("D2");
				}
				else if (section == Section.TRIPLE)
				{
					int seatNumber = (tab == 0 ? 0 : tab * 100) + ((i * 10) + Convert.ToInt32(seatName));
					seatNo = seatNumber.ToString("D3");
				}
			}

			if (gameS.seatBetDict.ContainsKey(seatNo))
			{
				totalWinAmt += gameS.seatBetDict[seatNo];
			}
		}
		return totalWinAmt;
	}
}
