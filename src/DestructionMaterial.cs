/*
 * Lists destruction materials; none is -1, so generic takes the value 0.
 */
using com.draritec.lib;

public enum DestructionMaterial { none = -1, generic, wood, brick, pottery, metal }
