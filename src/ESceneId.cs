/*
 * Scene ids for the start menu and the HUD; Max equals 2, their count.
 */
using UnityEngine;

public enum ESceneId
{
	StartMenu, HUD, Max
}
