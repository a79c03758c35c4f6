/*
 * Holds a layer's serialized parallax level, an externally set speed, and a sprite scale that
 * defaults to 1 and is copied in Awake from a SceneryWrapper on the same object, if one exists.
 */
using UnityEngine;

public class ParallaxLayer : MonoBehaviour
{
    [SerializeField]
    private int m_ParallaxLevel;

    private float m_Speed;
    private float m_SpriteScale = 1;

    public int ParallaxLevel
    {
        get { return m_ParallaxLevel; }
    }

    public float Speed
    {
        get { return m_Speed; }
        set { m_Speed = value; }
    }

    public float SpriteScale
    {
        get { return m_SpriteScale; }
    }

    void Awake()
    {
        SceneryWrapper SW = gameObject.GetComponent<SceneryWrapper>();
        if (SW != null)
        {
            m_SpriteScale = SW.SpriteScale;
        }
    }
}
