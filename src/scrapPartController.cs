using UnityEngine;

public class scrapPartController : MonoBehaviour 
{

	float timeAtStart;
	public float lifeSpan = 3;

	// Use this for initialization
	void Start () 
	{
		timeAtStart = Time.time;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if( Time.time > timeAtStart + lifeSpan )
		{
			Destroy( gameObject );
		}
	}
}
