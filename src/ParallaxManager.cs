/*
 * Gives each background layer a speed from its depth level, then each frame shifts layers against
 * the camera's horizontal movement since the last frame.
 */
using UnityEngine;

public class ParallaxManager : MonoBehaviour {
    [SerializeField]
    ParallaxLayer[] m_ParallaxLayers;

    [SerializeField]
    [Range (0, 0.1f)]
    float m_SpeedIncreasePerLevel;

    float m_fPreviousCameraPositionX;

    void Awake () {
    }
    void Start () {
        // Seeding here makes the first frame's shift zero.
        m_fPreviousCameraPositionX = Camera.main.transform.position.x;
        foreach (ParallaxLayer parallaxLayer in m_ParallaxLayers) {
            // Level 3 at 0.05 per level gives speed 0.15.
            parallaxLayer.Speed = parallaxLayer.ParallaxLevel * m_SpeedIncreasePerLevel;
        }
    }
    void Update () {
        float newCameraPositionX = Camera.main.transform.position.x;
        // Camera moving right by 2 gives -2, moving layers left.
        float deltaX = -(newCameraPositionX - m_fPreviousCameraPositionX);

        foreach (ParallaxLayer parallaxLayer in m_ParallaxLayers) {
            parallaxLayer.transform.position +=  Vector3.right * parallaxLayer.Speed * deltaX;
        }

        m_fPreviousCameraPositionX = newCameraPositionX;
    }
}
