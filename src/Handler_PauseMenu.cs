// The "trailer" menu that the start menu's upper-right button opens: a title and a close button
// that removes it.
using UnityEngine;
using UnityEngine.UI;

public class Handler_PauseMenu : MonoBehaviour
{
	[ SerializeField 	]
	private Text 		m_TitleText;
	[ SerializeField 	]
	private GameButton 	m_CloseButton;

	private void Awake( )
	{
		m_CloseButton.SetAction( CloseButtonFunctionality );
	}

	private void Start( )
	{
		m_TitleText.text = LocalizationManager.Instance.GetText( LocalizationManager.EStringId.TRAILER_TITLE );
	}

	private void CloseButtonFunctionality( )
	{
		AudioController.Play( "GUI_Select" );
		GUIManager.Instance.RemoveMenu( GUIManager.Menus.trailer );
	}
}
