/*
 * Block enums: EBlockType fixes its values at 0 to 9, so Max is 10 and None is 11; the other two
 * enums use default numbering.
 */
using UnityEngine;

// Block Type
public enum EBlockType {
	Empty				= 0,
	SingleBlock			= 1,
	SingleHazard		= 2,
	SingleDuck			= 3,
	SingleRamp			= 4,
	LongDouble			= 5,
	HighDouble			= 6,
	MidAirStart			= 7,
	CarSection			= 8,
	SetPiece			= 9,
	Max,
	None,
}

// Mid-Air Block Type
public enum EMidAirBlockType {
	Empty,
	MidAirSingle,
	MidAirDouble,
	MidAirEnd,
	Max,
	None,
}

public enum EBlockColliderType {
	Box2D, 
	Edge2D, 
	None
}
