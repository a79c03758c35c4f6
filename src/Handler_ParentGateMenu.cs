// The parent gate before GUIManager.onParentGatePassed runs: a sum of two two-digit numbers with three
// answers; the right one runs the action once, a wrong one or the close button drops it. Either way
// the gate closes.
using System;
using UnityEngine;
using UnityEngine.UI;

public class Handler_ParentGateMenu : MonoBehaviour
{
	[ SerializeField 	]
	private Text 			m_TitleText;
	[ SerializeField 	]
	private Text 			m_QuestionText;
	[ SerializeField 	]
	private GameButton[] 	m_AnswerButtons;
	[ SerializeField 	]
	private Text[] 			m_AnswerTexts;
	[ SerializeField 	]
	private GameButton 		m_CloseButton;

	private int 			m_nRightAnswer;

	private void Awake( )
	{
		m_AnswerButtons [ 0 ].SetAction( ( ) => OnAnswer( 0 ) );
		m_AnswerButtons [ 1 ].SetAction( ( ) => OnAnswer( 1 ) );
		m_AnswerButtons [ 2 ].SetAction( ( ) => OnAnswer( 2 ) );
		m_CloseButton.SetAction( CloseGate );
	}

	private void Start( )
	{
		int nFirst = UnityEngine.Random.Range( 10, 100 );
		int nSecond = UnityEngine.Random.Range( 10, 100 );
		int nSum = nFirst + nSecond;

		m_TitleText.text = LocalizationManager.Instance.GetText( LocalizationManager.EStringId.PARENT_GATE_TITLE );
		m_QuestionText.text = LocalizationManager.Instance.GetText( LocalizationManager.EStringId.PARENT_GATE_QUESTION ).Replace( "(1)", nFirst.ToString( ) ).Replace( "(2)", nSecond.ToString( ) );

		// the right answer in a random place; the wrong ones lie a near and a far step above or below it
		int nNear = UnityEngine.Random.Range( 1, 10 );
		int nFar = nNear + UnityEngine.Random.Range( 1, 10 );
		m_nRightAnswer = UnityEngine.Random.Range( 0, 3 );
		m_AnswerTexts [ m_nRightAnswer ].text = nSum.ToString( );
		m_AnswerTexts [ ( m_nRightAnswer + 1 ) % 3 ].text = ( nSum + ( UnityEngine.Random.value < 0.5f ? nNear : -nNear ) ).ToString( );
		m_AnswerTexts [ ( m_nRightAnswer + 2 ) % 3 ].text = ( nSum + ( UnityEngine.Random.value < 0.5f ? nFar : -nFar ) ).ToString( );
	}

	private void OnAnswer( int nAnswer )
	{
		Action onPassed = GUIManager.Instance.onParentGatePassed;
		CloseGate( );

		if( nAnswer == m_nRightAnswer )
		{
			onPassed( );
		}
	}

	private void CloseGate( )
	{
		// cleared first, since RemoveMenu reopens the gate while an action is set
		GUIManager.Instance.onParentGatePassed = null;
		GUIManager.Instance.RemoveMenu( GUIManager.Menus.parentgate );
	}
}
