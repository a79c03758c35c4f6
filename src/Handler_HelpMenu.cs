// SKELETON: signatures only, replaced by the real Handler_HelpMenu (issue 6).
using UnityEngine;

public class Handler_HelpMenu : MonoBehaviour
{
	public void SetInfoTitle(string strTitle) { }
	public void SetInfoText(string strText) { }
}
