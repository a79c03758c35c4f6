// SKELETON: signatures only, replaced by the real Handler_IngameMenu (issue 6).
using UnityEngine;

public class Handler_IngameMenu : MonoBehaviour, ICornerButtonUsable
{
	public ScoreGUI Score { get { return null; } }
	public ThrottleMeter Throttle { get { return null; } }

	public Sprite upperRightButtonImage { get; set; }
	public Sprite lowerRightButtonImage { get; set; }
	public Sprite lowerLeftButtonImage { get; set; }
	public string upperRightButtonAudioId { get; set; }
	public string lowerRightButtonAudioId { get; set; }
	public string lowerLeftButtonAudioId { get; set; }
	public void UpperRightButtonFunctionality() { }
	public void LowerRightButtonFunctionality() { }
	public void LowerLeftButtonFunctionality() { }
}
