/*
 * Destroys its own GameObject five seconds after Start by calling Delays.Invoke.
 */
using UnityEngine;
using com.draritec.lib;

public class DestroySelf : MonoBehaviour
{
	private void Start( )
	{
		Delays.Invoke( DestroyMyself, 5f, true );
	}
	
	private void DestroyMyself( )
	{
		Destroy( gameObject );
	}
}
