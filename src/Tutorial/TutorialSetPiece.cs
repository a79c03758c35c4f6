// SKELETON: signatures only, replaced by the real TutorialSetPiece (issue 7).
using UnityEngine;

public class TutorialSetPiece : MonoBehaviour
{
	protected virtual void Awake() { }
	protected virtual void Start() { }
	protected virtual void OnDestroy() { }
}
