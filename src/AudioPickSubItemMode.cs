/// <summary>
/// Names nine modes for picking among sub-items, numbered from 0 by default.
/// </summary>
public enum AudioPickSubItemMode
{
		Disabled,
		Random,
		RandomNotSameTwice,
		Sequence,
		SequenceWithRandomStart,
		AllSimultaneously,
		TwoSimultaneously,
		StartLoopSequenceWithFirst,
		RandomNotSameTwiceOddsEvens
}
