// The help prompt: an InfoBox whose title and text the mini game and the tutorial set.
using UnityEngine;

public class Handler_HelpMenu : MonoBehaviour
{
	[ SerializeField 	]
	private InfoBox 	m_InfoBox;

	public void SetInfoTitle( string strTitle )
	{
		m_InfoBox.SetTitle( strTitle );
	}

	public void SetInfoText( string strText )
	{
		m_InfoBox.SetMessage( strText );
	}
}
