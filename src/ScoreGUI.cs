/*
 * Shows the race distance in a Text, clamped to the range 0 to maxScore, with a localized unit
 * label set in Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreGUI : MonoBehaviour
{
	[ SerializeField 	]
	private Text 		scoreText;
	[ SerializeField 	]
	private Text 		distanceUnit;
	[ HideInInspector 	]
	private int 		scoreValue = 0;
	
	public int 			maxScore = 10000;
	
	private void Start( )
	{
		SetDistance( (int)ScoreManager.Instance.CurrentRaceDistance );
		distanceUnit.text = LocalizationManager.Instance.GetText( LocalizationManager.EStringId.DISTANCE_UNITS ).ToString( );
	}
	
	private void Update( )
	{
		// Re-clamps the stored value every frame, so a lowered maxScore takes effect.
		SetDistance( scoreValue );
	}
	
	public void SetDistance( int value )
	{
		// With maxScore 10000, the value 12345 shows as 10000 and -5 shows as 0.
		value = Mathf.Clamp( value, 0, maxScore );
		scoreValue = value;
		scoreText.text = scoreValue.ToString( );
	}
}
