/*
 * Caches the parent's animation controller and, in the editor, draws a yellow marker and the
 * outline of its collider's bounds.
 */
using UnityEngine;

public  class DetectCloseSheep : MonoBehaviour
{
	void Start ()
	{
		trumpAnimCtrl = transform.parent.gameObject.GetComponent<TrumperAnimController>();
	}
    
	TrumperAnimController trumpAnimCtrl;

	void OnDrawGizmos()
	{
		Gizmos.color = Color.yellow;
		Gizmos.DrawSphere(transform.position, 0.1f);
		Gizmos.DrawWireCube(transform.position, GetComponent<Collider2D>().bounds.size);
	}
}
