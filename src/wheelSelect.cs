/*
 * Selection-wheel segment: hovering passes its gunSelect index to PauseMenu.SetSelection, and
 * leaving passes -1 to clear the selection.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class wheelSelect : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
	public int gunSelect;
    public void OnPointerEnter(PointerEventData eventData)
    {
		print("We got " + gunSelect);
		PauseMenu.SetSelection(gunSelect);
	}
	public void OnPointerExit(PointerEventData eventData)
	{
		print("exit");
		PauseMenu.SetSelection(-1);
	}

}
