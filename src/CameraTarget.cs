// SKELETON: signatures only, replaced by the real CameraTarget (issue 5).
using System;
using UnityEngine;

public class CameraTarget : MonoBehaviour
{
	public void AutoPanToContainmentFacility() { }
	public void PanToViewportOffset(float fViewportX, float fSpeed, iTween.EaseType eEaseType, Action onComplete) { }
}
