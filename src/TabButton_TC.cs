/*
 * Sets a tab button's sprite from its state, taking each of the four sprites from the nearest
 * TabsManager_TC above it on every access. Hovering only moves between NORMAL and HIGHLIGHT, so a
 * SELECTED or BET tab keeps its look when the pointer passes over it. The other states are set
 * only through ChangeState.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TabButton_TC : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
	public enum TabState
	{
		HIGHLIGHT, SELECTED, NORMAL, BET
	}
	public TabState tabState;
	Sprite highLightSprite { get { return transform.GetComponentInParent<TabsManager_TC>().highlightedSprite; } }
	Sprite normalSprite { get { return transform.GetComponentInParent<TabsManager_TC>().normalSprite; } }
	Sprite selectedSprite { get { return transform.GetComponentInParent<TabsManager_TC>().selectedSprite; } }
	Sprite betSprite { get { return transform.GetComponentInParent<TabsManager_TC>().betSprite; } }
	Button button { get { return GetComponent<Button>(); } }
	public void OnPointerEnter(PointerEventData eventData)
	{
		if (tabState == TabState.NORMAL)
		{
			ChangeState(TabState.HIGHLIGHT);
		}
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		if (tabState == TabState.HIGHLIGHT)
		{
			ChangeState(TabState.NORMAL);
		}
	}

	internal void ChangeState(TabState state)
	{
		// The state is stored before the sprite changes, and the hover handlers use it to decide
		// whether to react.
		tabState = state;
		switch (state)
		{
			case TabState.HIGHLIGHT:
				button.image.sprite = highLightSprite;
				break;
			case TabState.SELECTED:
				button.image.sprite = selectedSprite;
				break;
			case TabState.NORMAL:
				button.image.sprite = normalSprite;
				break;
			case TabState.BET:
				button.image.sprite = betSprite;
				break;
		}
	}
}
