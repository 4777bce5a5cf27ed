/*
 * Holds a private string and a RandomText reference; its Start and Update do nothing.
 */
using UnityEngine;

public class Player : MonoBehaviour {
	private string text;
	private RandomText txt;

	void Start () {
	
	}
	
	void Update () {
	
	}
}
