/*
 * Runs a three-stage spell sequence. In stage 1 a click fades the title out and both text meshes
 * in, then builds three lines of random lowercase gibberish: plain in txt, and in txt2 with every
 * character wrapped in a colour tag. In stage 2 each key press recolours the first still-wrapped
 * copy of that character. After Escape or 15 seconds, unrevealed characters become '?', the result
 * is scored against the plain text, manuscript and txt fade out, and cth.Init receives the score.
 * In stage 3 a click loads scene 0.
 */
using UnityEngine;
using System.Collections;
using System.Text.RegularExpressions;

public class RandomText : MonoBehaviour {
	public SpriteRenderer manuscript;
	/// <summary>
	/// 1 waits for a click, 2 takes typing, 3 waits to restart.
	/// </summary>
	private int stage = 1;
	/// <summary>
	/// Colour-tagged copy of the text, rewritten by Modify and shown in txt2.
	/// </summary>
	public string Spell;
	public Cthulhu cth;

	/// <summary>
	/// TextMesh on this object; keeps the plain text used as the scoring reference.
	/// </summary>
	private TextMesh txt;
	public TextMesh txt2;
	public TextMesh title;
	
	public string[] words = new string[] { "ah", "'ai", "athg", "'bthnk", "bug", "ch'", "chtenff", "ebumna", "ee", "ehye",
			"ep", "'fhalma", "fhtagn", "fm'latgh", "ftaghu", "geb", "gnaiih", "gof'nn", "goka", "gotha", 
			"grah'n", "hafh'drn", "hai", "hlirgh", "hrii", "hupadgh", "ilyaa", 
			"k'yarnak", "kadishtu", "kn'a", "li'hee", "llll", "lloig", "lw'nafh", "mnahn'", 
			"n'gha", "n'ghft", "nglui", "nilgh'ri", "nog", "nw", 
			"ooboshu", "orr'e", "phlegeth", "r'luh", "ron", "s'uhn", "sgn'wahl", "shagg", "shogg",
			"shtunggli", "shugg", "sll'ha", "stell'bsna", "syha'h", "tharanak", "throd", "uaaah", 
			"uh'e", "uln", "vulgtlagln", "vulgtm", "wgah'n", "y'hah", "ya", "zhro"};
	public string[] suffixes = new string[] {"agl", "nyth", "og", "or", "oth", "yar"};
	public string[] prefixes = new string[] { "c", "f'", "h'", "na", "nafl", "ng", "nnn", "ph'", "y"};
	public string[] names = new string[] { "Abholos", "Alala", "Ammutseba", "Amon-Gorloth", "Aphoom-Zhah", "Arwassa",
		"Atlach-Nacha", "Ayi'ig", "Aylith", "Baoht Z'uqqa-Mogg", "Basatan", "B’gnu-Thun", "Bokrug", "The Doom of Sarnath",
		"Byatis", "Chaugnar Faugn", "Caug-Narfagn", "Coatlicue", "Coinchenn", "Crom Cruach", "Cthaat", "Cthaeghya",
		"Cthugha", "Cthulhu", "Cthylla", "Ctoggha", "Cyaegha", "Cynothoglys", "Dhumin", "Dygra", "Dythalla", "Dzewa",
		"Eihort", "God of the Labyrinth", "Ei'lor", "Etepsed Egnis", "Ghadamon", "Ghatanothoa", "Ghisguth", "Gi-Hoveg", "Glaaki",
		"Gleeth", "GloonGlhuun", "GobogegGog-Hoor", "Gol-goroth", "Groth-Golka", "Gtuhanai", "Gurathnaka", "Gur'la-ya", "Gzxtyos",
		"Haiogh-Yai", "Han", "Hastalyk", "Hastur", "H’chtelegoth", "Hnarqu", "Hziulquoigmnzhah", "Idh-yaa", "Inpesca", "Iod",
		"Istasha", "Ithaqua", "Janai'ngo", "Juk-Shabb", "Kaalut", "Kag'Naru", "Kassogtha", "Kaunuzoth", "Khal'kru", "Klosmiebhyx", 
		"K'nar'st", "Krang", "Kthaw'keth", "Kurpannga", "Lam", "Lythalia", "Mappo no Ryujin", 
		"M’basui Gwandu", "M'Nagalah", "Mnomquah", "Mordiggian", "Morddoth", "Mormo", "Mortllgh", "Mynoghra", 
		"Nctosa", "Ngirrth’lu", "Northot", "Nssu-Ghahnb", "Nyaghoggua", "Nycrama", "Nyogtha", "Ob'mbu", "Oorn", 
		"Othuum", "Othuyeg", "Perse", "Pharol", "Psuchawrl", "Ptar-Axtlan", "Quachil Uttaus", "Quyagen", "Q'yth-az", 
		"Raandaii-B'nk", "Ragnalla", "Raphanasuan", "Rhagorthua", "Rhan-Tegoth", "Rhogog", "Rh'Thulla of the Wind",
		"Rlim Shaikorth", "Rokon", "Saa'itii", "Scathach", "Sebek", "Sedmelluq", "Sfatlicllp", "Shaklatal", "Shathak", 
		"Shaurash-Ho", "Sheb-Teth", "Shlithneth", "Sho-Gath", "Shterot", "Shudde M'ell", "Shuy-Nihl", "Sthanee", "S'tya-Yg'Nalle", 
		"Swarog", "Thanaroa", "Tharapithia", "Thog", "Th'rygh", "Tsathoggua", "The Toad-God,", "Zhothaqqua", "Sadagowah", 
		"Tulushuggua", "Turua", "Uitzilcapac", "Ut'Ulls-Hr'Her", "Vhuzompha", "Vibur", "Vile-Oct", "Volgna-Gath", "Voltiyig", 
		"Vthyarilops", "Vulthoom", "Gsarthotegga", "Xalafu", "Xcthol", "Xinlurgash", "Xirdneth", "Xotli", "Xoxiigghua", "Yegg-Ha", 
		"Y'golonac", "Yhagni", "Yhashtur", "Yig", "Y'lla", "'Ymnar", "Yog-Sapha", "Yorith", "Ysbaddaden", "Ythogtha",
		"Yug-Siturath", "Zathog", "Zhar and Lloigor", "Zindarak", "Zoth-Ommog", "Zstylzhemghi", 
		"Zystulzhemgni", "Zushakon", "Zul-Che-Quon", "Zuchequon", "Z'toggua", "Zvilpogghua", "Ossadagowah" };

	/// <summary>
	/// Seconds spent in stage 2, checked against the 15-second limit.
	/// </summary>
	private float time = 0f;

	void Start () {
		txt = GetComponent<TextMesh>();
	}

	/// <summary>
	/// Escapes c so a typed regex symbol matches literally; the count of 1 recolours only the
	/// leftmost match, and nothing changes if none is left.
	/// </summary>
	public void Modify (char c) {
		var regex = new Regex("<color=#FDCC9EFF>"+Regex.Escape(c.ToString())+"</color>");
		Spell = regex.Replace (Spell, "<color=#1C1A17FF>"+c.ToString()+"</color>", 1);
		
		txt2.text = Spell;
	}

	/// <summary>
	/// Appends words and a space until the length reaches l, so the result can overshoot by one
	/// word and always ends in a space when l is positive.
	/// </summary>
	public string Text (int l = 35) {
		string txt = string.Empty;
		while (txt.Length < l) {
			txt += Word() + " ";
		}
		return txt;
	}

	/// <summary>
	/// Half the time a listed word, a quarter a name, a quarter one to three random letters; only
	/// non-names may then get a prefix and a suffix, each with a one-in-five chance.
	/// </summary>
	public string Word () {
		string res = string.Empty;
		int l = Random.Range(1, 4);
		int i = 0;

		if (Random.Range(0, 2) == 0) {
			res = words[Random.Range(0, words.Length)];
		}
		else {
			if (Random.Range(0, 2) == 0) {
				res = names[Random.Range(0, names.Length)];
				return res;
			}
			else {
				while (i < l) {
					res += (char)('a' + Random.Range(0, 26));
					i++;
				}
			}
		}

		if (Random.Range(0, 5) == 0) {
			res = prefixes[Random.Range(0, prefixes.Length)] + res;
		}
		if (Random.Range(0, 5) == 0) {
			res += suffixes[Random.Range(0, suffixes.Length)];
		}

		return res;
	}

	void Update () {
		// Stage 2 is checked before stage 1, so the click that builds the text is not also handled
		// as typing in the same frame.
		if (stage == 2) {
			if (Input.anyKeyDown && Input.inputString.Length > 0) {
				// Lowercased because Spell was lowercased before wrapping.
				Modify(Input.inputString.ToLower()[0]);
			}
			time += Time.deltaTime;
			if (Input.GetKeyDown(KeyCode.Escape) || time > 15f) {
				var regex = new Regex("<color=#1C1A17FF>(.)</color>");
				// Strips the revealed-character tags, leaving the plain reference text.
				var str = regex.Replace (txt.text, "${1}");
				var regex2 = new Regex("<color=#FDCC9EFF>(.)</color>");
				// Unrevealed characters become '?' before the revealed ones are unwrapped, so both
				// strings have equal length.
				var str2 = regex2.Replace (txt2.text, "?");
				str2 = regex.Replace (str2, "${1}");
				Debug.Log (str);
				Debug.Log (str2);
				Debug.Log (Compare(str, str2));
				StartCoroutine (Alpha (manuscript, 2f));
				StartCoroutine (Alpha (txt, 2f));
				cth.Init (Compare(str, str2));
				stage++;
			}
		}
		if (stage == 1) {
			if (Input.GetMouseButton(0)) {
				StartCoroutine (Alpha (title, 0.5f));
				// Target 1 fades these meshes in.
				StartCoroutine (Alpha (txt, 0.5f, 1));
				StartCoroutine (Alpha (txt2, 0.5f, 1));
				Spell = Text() + "\n" + Text() + "\n" + Text();
				Spell = Spell.ToLower();
				txt.text = Spell;
				var regex = new Regex("(.)");
				// Wraps every character but the newlines, which "." skips, in the hidden colour so
				// Modify can reveal each one.
				Spell = regex.Replace (Spell, "<color=#FDCC9EFF>${1}</color>");
				txt2.text = Spell;
				stage++;
			}
		}
		if (stage == 3) {
			if (Input.GetMouseButton(0)) {
				// Loads the first scene in the build, starting again with fresh state.
				Application.LoadLevel (0);
			}
		}
	}

	/// <summary>
	/// Fades alpha toward target over about t seconds: every 0.025 s it moves by step times 0.025,
	/// stops within one tick of target, then snaps to it. From 1 to 0 over 2 s, step is 0.5 and
	/// each tick removes 0.0125.
	/// </summary>
	public IEnumerator Alpha (SpriteRenderer s, float t, float target = 0f) {
		float step = - (target - s.color.a)/t;
		Color clr = s.color;
		float intervals = 0.025f;
		while (Mathf.Abs(target - s.color.a) > Mathf.Abs (step * intervals)) {
			clr = s.color;
			clr.a -= step * intervals;
			s.color = clr;
			yield return new WaitForSeconds(intervals);
		}
		clr.a = target;
		s.color = clr;
		yield break;
	}

	/// <summary>
	/// Same fade as above, for a TextMesh.
	/// </summary>
	public IEnumerator Alpha (TextMesh s, float t, float target = 0f) {
		float step = - (target - s.color.a)/t;
		Color clr = s.color;
		float intervals = 0.025f;
		while (Mathf.Abs(target - s.color.a) > Mathf.Abs (step * intervals)) {
			clr = s.color;
			clr.a -= step * intervals;
			s.color = clr;
			yield return new WaitForSeconds(intervals);
		}
		clr.a = target;
		s.color = clr;
		yield break;
	}

	/// <summary>
	/// Similarity as (length minus edit distance) over the first string's length: 40 characters
	/// with distance 10 score 0.75.
	/// </summary>
	public float Compare (string s1, string s2) {
		return (float)(s1.Length - LevenshteinDistance.Compute(s1, s2))/s1.Length;
	}
}
