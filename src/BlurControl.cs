/*
 * Holds a shader blur value between 0 and 20. It rises by elapsed seconds while "Up" is held and
 * falls while "Down" is held, and is written to this renderer's material on each change.
 */
using UnityEngine;

public class BlurControl : MonoBehaviour {

	float value;
	// Use this for initialization
	void Start () {
		value = 0f;
	    transform.GetComponent<Renderer>().material.SetFloat ("_blurSizeXY",value);
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (Input.GetButton ("Up"))
		{
			value = value + Time.deltaTime;
			if (value > 20f)
			{
				value = 20f;
			}

			transform.GetComponent<Renderer> ().material.SetFloat ("_blurSizeXY", value);
		}
		else if (Input.GetButton ("Down"))
		{
			value = (value - Time.deltaTime)%20f;
			if(value < 0f)
			{
				value = 0f;
			}
			
			transform.GetComponent<Renderer> ().material.SetFloat ("_blurSizeXY", value);
		}
	}
}
