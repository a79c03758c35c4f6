// SKELETON: signatures only, replaced by the real Handler_PauseMenu (issue 6).
using UnityEngine;

public class Handler_PauseMenu : MonoBehaviour
{
}
