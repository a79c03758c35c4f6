// SKELETON: signatures only, replaced by the real Handler_ParentGateMenu (issue 6).
using UnityEngine;

public class Handler_ParentGateMenu : MonoBehaviour
{
}
