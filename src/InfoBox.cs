using UnityEngine;
using com.draritec.lib;
using UnityEngine.UI;

public class InfoBox : MonoBehaviour
{
	//ADD IMAGES INTO EITHER LEFT OR RIGHT BAY ON INFO FIELD
	//SET IMAGE TEXT AND MESSAGE ACCORDINGLY TO RELEVENT INFO. DO THIS BEFORE CALLING THE MENU TO INIT. 
	public Image leftImage;
	public Image rightImage;

	public Text titleText;
	public Text messageText;

	public Image titleBox;

	public enum ImagePos: int 
	{
		left,
		right
	}
	
	void Start( ) 
	{
		leftImage.enabled = false;
		rightImage.enabled = false;

	}

	void Update( ) 
	{
	
	}

	//METHODS FOR GUIMANAGER
	public void SetImage( ImagePos imagePos, Sprite sprite )
	{
		if( imagePos == ImagePos.left )
		{
			leftImage.sprite = sprite;
		}
		else if( imagePos == ImagePos.right )
		{
			rightImage.sprite = sprite;
		}
	}

	public void SetTitle( string title )
	{
		titleText.text = title;
	}

	public void SetMessage( string message )
	{
		messageText.text = message;
	}
}
