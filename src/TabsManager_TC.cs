/*
 * Switches between tab panels that pair with tab buttons by index, and keeps each button's state
 * in step with the bets held in the parent GameTC. Awake wires each button's click to TabClicked
 * with its own index and opens tab 0. Tab n covers the seat keys n*100 to n*100+99, written as
 * three digits, so a tab counts as having a bet when any of those keys holds a value above zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class TabsManager_TC : MonoBehaviour
{
    /// <summary>
    /// Looked up in the parents on every access.
    /// </summary>
    private GameTC gameS => GetComponentInParent<GameTC>();
    [SerializeField] public Transform tripleContainer;
    [SerializeField] public Button[] tabButtons;
    [SerializeField] public GameObject[] tabs;

    [Space]
    public int currentTab = 0;

    [Header("Sprites")]
    public Sprite selectedSprite;
    public Sprite normalSprite;
    public Sprite betSprite;
    public Sprite highlightedSprite;

    public void Awake()
    {
        int index = 0;
        foreach (var item in tabButtons)
        {
            // Copying the loop index gives each listener its own value; capturing index would give
            // every button the count reached after the loop.
            int localIndex = index;
            tabButtons[index].onClick.RemoveAllListeners();
            tabButtons[index].onClick.AddListener(() =>  TabClicked(localIndex));
            index++;
        }
        TabClicked(0);
    }
    public TabButton_TC GetTabButtonById(int panelIndex)
    {
        return tabButtons[panelIndex].GetComponent<TabButton_TC>();
    }
    public GameObject GetTabById(int panelIndex)
    {
        return tabs[panelIndex];
    }

    internal void TabClicked(int index)
    {
        // tabs must be at least as long as tabButtons, because a button's index also selects its
        // panel.
        foreach (var item in tabs)
        {
            item.SetActive(false);
        }
        foreach (var item in tabButtons)
        {
            // Buttons already in the BET state keep it, so tabs holding bets stay marked while
            // another tab is open.
            if (item.GetComponent<TabButton_TC>().tabState != TabButton_TC.TabState.BET)
            {
                item.GetComponent<TabButton_TC>().ChangeState(TabButton_TC.TabState.NORMAL);
            }
        }
        currentTab = index;
        tabs[index].SetActive(true);
        // The opened tab shows BET instead of SELECTED when it holds a bet.
        if (IsBetExists(index))
        {
            tabButtons[index].GetComponent<TabButton_TC>().ChangeState(TabButton_TC.TabState.BET);
        }
        else
        {
            tabButtons[index].GetComponent<TabButton_TC>().ChangeState(TabButton_TC.TabState.SELECTED);
        }
    }
    public bool IsBetExists(int panelIndex)
    {
        // panelIndex 2 checks keys "200" to "299"; D3 makes panel 0 check "000" to "099". A
        // missing key counts as no bet.
        int panelStart = panelIndex * 100;
        int panelEnd = panelStart + 100;
        bool betexist = false;
        for (int i = panelStart; i < panelEnd; i++)
        {
            string seatIndex = i.ToString("D3");
            if (gameS.seatBetDict.ContainsKey(seatIndex) && gameS.seatBetDict[seatIndex] > 0)
            {
                betexist = true;
                break;
            }
        }
        return betexist;
    }

    /// <summary>
    /// Forces every button to NORMAL, including BET ones, then reopens tab 0, which sets BET again
    /// only for tab 0.
    /// </summary>
    internal void ResetTabs()
    {
        foreach (var item in tabButtons)
        {
            item.GetComponent<TabButton_TC>().ChangeState(TabButton_TC.TabState.NORMAL);
        }
        TabClicked(0);
    }
}
