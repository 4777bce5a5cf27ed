/*
 * Builds a figure from child sprites; Init swaps each part's image, using a 0–1 success score from
 * RandomText.
 */
using UnityEngine;

public class Cthulhu : MonoBehaviour {

	private SpriteRenderer[] parts;

	void Start () {
		parts = GetComponentsInChildren<SpriteRenderer> ();
	}
	
	void Update () {
	
	}

	public void Init (float success) {
		foreach (var p in parts) {
			// Drops the child name's last two characters to get the base resource name.
			var name = p.name.Substring(0, p.name.Length - 2);
			if (Random.Range(0f, 1f) < success) {
				p.sprite = Resources.Load<Sprite>(name + "_0");
			}
			else {
				// Failed parts get variant _1 or _2, since integer Random.Range excludes 3.
				p.sprite = Resources.Load<Sprite>(name + "_" + Random.Range(1,3));
			}
		}
	}
}
