// SKELETON: signatures only, replaced by the real Handler_GameOverMenu (issue 6).
using UnityEngine;

public class Handler_GameOverMenu : MonoBehaviour, ICornerButtonUsable
{
	public bool IsHighScoreScreen { get; set; }
	public void SetDistanceRan(int nDistance) { }
	public void PlayGameOverSequence() { }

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
