using UnityEngine;

public class MusicPlayer : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        AudioController.PlayMusic ("Music_InGame");
    }
}
