/*
 * Writes "Button pressed" to the log each time TestMNethod is called.
 */
using UnityEngine;

public class testButtonScript : MonoBehaviour
{
	void Start( )
	{
	
	}

	void Update( )
	{
	
	}

	public void TestMNethod( )
	{
		Debug.Log( "Button pressed" );
	}
}
