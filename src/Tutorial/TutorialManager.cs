// SKELETON: signatures only, replaced by the real TutorialManager (issue 7).
using UnityEngine;

public class TutorialManager : MonoSingleton<TutorialManager>
{
	public bool IsRunning { get { return false; } }
	public bool IsGameplayPaused { get { return false; } }
	public bool IsInputEnabled { get { return true; } }

	public bool IsTutorialComplete() { return true; }
	public void SetAllStagesComplete(bool bComplete) { }
	public bool OnPlayerTapJump() { return false; }
	public bool OnPlayerHighJump() { return false; }
	public bool OnPlayerDuck() { return false; }
	public bool OnPlayerBoost() { return false; }
	public void OnBoostComplete() { }
	public void OnBoostCollectGreenMessageTriggerEnter() { }
	public void OnMiniGameShowSigns() { }
	public void OnMiniGameSignsComplete() { }
	public void OnMiniGameShowSuccess() { }
}
