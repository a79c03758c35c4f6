/*
 * Contract for the three corner buttons: upper right, lower right and lower left each get a
 * sprite, an audio id and a press handler.
 */
using UnityEngine;

public interface ICornerButtonUsable
{
	Sprite upperRightButtonImage { get; set; }
	Sprite lowerRightButtonImage { get; set; }
	Sprite lowerLeftButtonImage { get; set; }
	string upperRightButtonAudioId { get; set; }
	string lowerRightButtonAudioId { get; set; }
	string lowerLeftButtonAudioId { get; set; }
	void UpperRightButtonFunctionality( );
	void LowerRightButtonFunctionality( );
	void LowerLeftButtonFunctionality( );
}
