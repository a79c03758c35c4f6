/*
 * Runs the breakout start in the coroutine's first frame. It starts the game, spawns the explosion
 * prefab at the explosion anchor, plays its sound and shakes the camera.
 */
using UnityEngine;
using System.Collections;

public class ContainmentController : MonoBehaviour {
    #region member
    [SerializeField]
    private Transform explosion;
    [SerializeField]
    private GameObject pb_explosion;
    private float explosionDelay = 1f;
    #endregion

    private void OnEnable() {

    }
    #region member funcs
    public void PlayStartSequence()
    {
        StartCoroutine(ActivateExplosion());
    }

    public System.Collections.IEnumerator ActivateExplosion()
    {
        StartGameAfterExplosition();
        GameObject clone = Instantiate(pb_explosion, explosion.position, pb_explosion.transform.rotation) as GameObject;
        // Passing true keeps the clone's world position and rotation while making it a child of
        // the anchor.
        clone.transform.SetParent(explosion, true);
        AudioController.Play("SFX_Breakout_Explosion");
        MonoSingleton<GameManager>.Instance.GameCamera.DoCameraShake();
        yield return new WaitForSeconds(0.1f);
    }

    private void StartGameAfterExplosition()
    {
        MonoSingleton<GameManager>.Instance.StartGame();
    }
    #endregion






}
