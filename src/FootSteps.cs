/*
 * Called as an animation event on each footstep: it always plays the configured sound.
 */
using UnityEngine;

public class FootSteps : MonoBehaviour 
{
    public string FootStepAudioID;
    public ParticleSystem particles;

    public void Awake()
    {
        if (particles != null)
            particles.GetComponent<Renderer>().sortingLayerName = "Debris";
    }

    /// <summary>
    /// Dust plays only while the boost reports running; Clear before Play restarts the burst
    /// instead of piling onto the previous one.
    /// </summary>
    public void AnimEventFootStep()
    {
        // particles
        if (particles != null && GameManager.Instance.Boost.IsRunning == true)
        {
            particles.Clear();
            particles.Play();
        }     
        
        AudioController.Play(FootStepAudioID);
    }
}
