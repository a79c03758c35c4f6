/*
 * Drives three corner buttons shared by different menus: SetupCornerButtons rebinds each button's
 * action, sprite and sound from an ICornerButtonUsable menu, and ShowButtons or HideButtons toggle
 * all three together. GUIManager calls the setup when it loads a menu that uses the corners.
 */
using UnityEngine;
using UnityEngine.UI;

public class Handler_CornerButtons : MonoSingleton<Handler_CornerButtons> 
{
    public enum CornerButton
    {
        lowerLeft,
        lowerRight,
        upperRight,
    }

	[HideInInspector] public GameButton lowerLeftButton;
	[HideInInspector] public GameButton lowerRightButton;
	[HideInInspector] public GameButton upperRightButton;

	private void Awake()
	{
		// Children must be named exactly bt_lowerLeft, bt_lowerRight and bt_upperRight; if one is
		// missing, Find returns null and the GetComponent call throws.
		lowerLeftButton 	= transform.Find("bt_lowerLeft").GetComponent<GameButton>();
		lowerRightButton  	= transform.Find("bt_lowerRight").GetComponent<GameButton>();
		upperRightButton  	= transform.Find("bt_upperRight").GetComponent<GameButton>();
	}

	public void SetupCornerButtons(ICornerButtonUsable m)
	{
		// A null image means the menu does not use this corner: the button is hidden and keeps
		// whatever action, sprite and sound it had before.
		if(m.lowerRightButtonImage != null)
		{
			lowerRightButton.gameObject.SetActive(true);
			lowerRightButton.SetAction(m.LowerRightButtonFunctionality);
			lowerRightButton.SetImage(m.lowerRightButtonImage);
			lowerRightButton.SetAudioId(m.lowerRightButtonAudioId);
		}
		else
		{
			lowerRightButton.gameObject.SetActive(false);
		}


		if(m.lowerLeftButtonImage != null)
		{
			lowerLeftButton.gameObject.SetActive(true);
			lowerLeftButton.SetAction(m.LowerLeftButtonFunctionality);
			lowerLeftButton.SetImage(m.lowerLeftButtonImage);
			lowerLeftButton.SetAudioId(m.lowerLeftButtonAudioId);
		}
		else
		{
			lowerLeftButton.gameObject.SetActive(false);
		}


		if(m.upperRightButtonImage != null)
		{
			upperRightButton.gameObject.SetActive(true);
			upperRightButton.SetAction(m.UpperRightButtonFunctionality);
			upperRightButton.SetImage(m.upperRightButtonImage);
			upperRightButton.SetAudioId(m.upperRightButtonAudioId);
		}
		else
		{
			upperRightButton.gameObject.SetActive(false);
		}
	}

    // Show
    public void ShowButtons()
    {
        ShowButtons(true);
    }


    // Hide
    public void HideButtons()
    {
        ShowButtons(false);
    }


    //show/hide
    private void ShowButtons(bool bShow)
    {
		lowerLeftButton.gameObject.SetActive(bShow);
		lowerRightButton.gameObject.SetActive(bShow);
		upperRightButton.gameObject.SetActive(bShow);
    }
}
