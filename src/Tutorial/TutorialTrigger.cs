// SKELETON: signatures only, replaced by the real TutorialTrigger (issue 7).
using System;
using UnityEngine;

public class TutorialTrigger : MonoBehaviour
{
	public void RegisterCallback(Action callback) { }
}
