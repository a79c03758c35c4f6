// Stand-in for the blur image effect: a plain camera component whose enabled flag the scripts switch; nothing is rendered.
using UnityEngine;

public class BlurEffect : MonoBehaviour
{
}
