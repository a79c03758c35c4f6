// A prefab button's persistent click wiring, as the editor stores it: on click, calls the named method of
// the target script. The target lies inside the prefab, so each copy calls its own copy.
using UnityEngine;
using UnityEngine.EventSystems;

public class ButtonCall : MonoBehaviour, IPointerClickHandler
{
	[SerializeField]
	private MonoBehaviour m_Target;
	[SerializeField]
	private string m_Method;

	public void OnPointerClick(PointerEventData data)
	{
		m_Target.SendMessage(m_Method);
	}
}
