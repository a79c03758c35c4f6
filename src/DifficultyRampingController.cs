using UnityEngine;

using Random = UnityEngine.Random;

public class DifficultyRampingController
{

    // Difficulty factor. May be > 100%.
    private float m_fDifficultyFactor = 0.0f;

    // Ramping scale - what we multiply deltaTime by each update.
    private float m_fRampingScale = 0.0f;

    // Clamping is controlled in the calling class, not the inGameStats - do the division or multiplication there.
    private float m_fMaxPercentage = 100.0f;

    /// <summary>
    /// Sets the ramping scale.
    /// </summary>
    /// <param name="fRampingScale">F ramping scale.</param>
    /// <param name="fMaxPercentage">F max percentage.</param>
    public void SetRampingScaleAndMaxPercentage(float fRampingScale, float fMaxPercentage = 100.0f)
    {
        m_fRampingScale = fRampingScale;
        m_fMaxPercentage = fMaxPercentage;
    }

    /// <summary>
    /// Resets the difficulty back to its default value.
    /// </summary>
    public void Reset()
    {
        // Start value for factor.
        m_fDifficultyFactor = 1;
    }

    /// <summary>
    /// Updates the timer.
    /// </summary>
    /// <param name="fDeltaTime">F delta time.</param>
    public void UpdateTimer(float fDeltaTime)
    {
        // Update clamp.
        m_fDifficultyFactor += m_fRampingScale * fDeltaTime;
        m_fDifficultyFactor = Mathf.Min(m_fDifficultyFactor, m_fMaxPercentage);
    }

    /// <summary>
    /// Gets the percentage.
    /// </summary>
    /// <returns>The percentage with the difficulty scale applied.</returns>
    /// <param name="fRawPercentage">F raw percentage.</param>
    public float GetPercentage(float fRawPercentage)
    {

        // Apply difficulty of factor to % - clamp done when we update the timer.
        return fRawPercentage * m_fDifficultyFactor;
    }
}
