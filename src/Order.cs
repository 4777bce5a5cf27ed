/*
 * Sets this object's MeshRenderer sorting order at start from sort, 99 by default.
 */
using UnityEngine;

public class Order : MonoBehaviour {
	public int sort = 99;

	void Start () {
		GetComponent<MeshRenderer> ().sortingOrder = sort;
	}
	
	void Update () {
	
	}
}
