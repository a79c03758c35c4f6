/*
 * Asset type with no data; Start and Update have empty bodies.
 */
using UnityEngine;

[System.Serializable]
public class FlockStats : ScriptableObject {

	void Start () {
	
	}
	
	void Update () {
	
	}
}
