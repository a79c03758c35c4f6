/*
 * Copies a fraction of the screen into a sprite after the frame finishes rendering. Any BlurEffect
 * on the same object is switched off during the copy and restored to its earlier state afterwards.
 * Callers run TakeSnap as a coroutine and read CapturedSprite once pictureTaken is true.
 */
using UnityEngine;
using System.Collections;

public class CaptureScreen : MonoBehaviour 
{
	[Tooltip("value are percent of screen size")]
	public Rect capturePart = new Rect(0,0,0,0);

	public bool pictureTaken = false;

	Sprite capturedSprite = new Sprite();
	
	public Sprite CapturedSprite
	{
		get
		{
			if(pictureTaken) return capturedSprite;
			Debug.LogError("No image has been taken");
			return null;
		}
	}
	
	public IEnumerator TakeSnap () 
	{
		// first we set some things that needs to be set. :)
		pictureTaken = false;
		
		// wait for graphics to render
		yield return new WaitForEndOfFrame();

		bool wasBlurOn = false;
		
		// if we need to turn off the blur
		if(gameObject.GetComponent<BlurEffect>()!= null)
		{
			wasBlurOn = gameObject.GetComponent<BlurEffect>().enabled;
			gameObject.GetComponent<BlurEffect>().enabled = false;
		}

		// Clamping keeps the rectangle on screen: x 0.8 with width 0.5 leaves width 0.2, which on
		// a 1080-pixel-wide screen gives 216 pixels.
		capturePart.x = Mathf.Clamp01(capturePart.x);
		capturePart.y = Mathf.Clamp01(capturePart.y);
		
		capturePart.width 	= Mathf.Clamp(capturePart.width, 0f, 1f-capturePart.x);
		capturePart.height 	= Mathf.Clamp(capturePart.height, 0f, 1f-capturePart.y);
		
		int width 	= (int)(Screen.width * capturePart.width);
		int height 	= (int)(Screen.height * capturePart.height);

		Rect realPart = new Rect(Screen.width*capturePart.x, Screen.height*capturePart.y, Screen.width*capturePart.width, Screen.height*capturePart.height);

		Texture2D tex;
		tex = new Texture2D((int)(realPart.width),(int)(realPart.height),TextureFormat.RGB24,false);
		// ReadPixels copies from the current render target, whose origin is bottom-left, into the
		// texture's corner, and Apply uploads the pixels.
		tex.ReadPixels(realPart,0,0);

		tex.Apply();
		
		// The earlier capture's texture and sprite are released before the new one replaces them.
		Destroy(capturedSprite.texture);
		Destroy(capturedSprite);
		capturedSprite = Sprite.Create(tex,new Rect(0,0,width,height),new Vector2(0,0));

		pictureTaken = true;
		
		// finally if blur was on turn it back on :)
		if(gameObject.GetComponent<BlurEffect>() != null)
		{
			gameObject.GetComponent<BlurEffect>().enabled = wasBlurOn;
		}
	}
}
