/*
 * Shows each level's star rating by filling thirty image icons with sprites. There are three icons
 * for each of ten levels, one each for easy, medium and hard. Each sprite is chosen by using a
 * star count stored on the tagged GlobalController as an index into StarsSprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelController : MonoBehaviour {

	public GlobalController GlobalControllerScript;

	/// <summary>
	/// Indexed directly by a star count, so it needs one sprite for every value a count can take;
	/// for example, counts from 0 to 3 need four sprites, and a larger count is out of range.
	/// </summary>
	public Sprite[] StarsSprite;

	/// <summary>
	/// Needs at least 30 entries in level order, with easy, medium and hard for each level; the
	/// index is (level - 1) * 3 + difficulty, so level 4 medium is 3 * 3 + 1 = 10.
	/// </summary>
	public Image[] LevelStarIcon;

	void Awake () {

		// Set in Awake so the reference exists before Start reads the star counts from it.
		GlobalControllerScript = GameObject.FindGameObjectWithTag ("GlobalController").GetComponent <GlobalController> ();
	}

	// Use this for initialization
	void Start () {

		// Star counts are read only once here, so counts changed later on the GlobalController are
		// not shown until this component starts again.
		LevelStarIcon [0].sprite = StarsSprite [GlobalControllerScript.Level1StarsEasy];
		LevelStarIcon [1].sprite = StarsSprite [GlobalControllerScript.Level1StarsMedium];
		LevelStarIcon [2].sprite = StarsSprite [GlobalControllerScript.Level1StarsHard];

		LevelStarIcon [3].sprite = StarsSprite [GlobalControllerScript.Level2StarsEasy];
		LevelStarIcon [4].sprite = StarsSprite [GlobalControllerScript.Level2StarsMedium];
		LevelStarIcon [5].sprite = StarsSprite [GlobalControllerScript.Level2StarsHard];

		LevelStarIcon [6].sprite = StarsSprite [GlobalControllerScript.Level3StarsEasy];
		LevelStarIcon [7].sprite = StarsSprite [GlobalControllerScript.Level3StarsMedium];
		LevelStarIcon [8].sprite = StarsSprite [GlobalControllerScript.Level3StarsHard];

		LevelStarIcon [9].sprite = StarsSprite [GlobalControllerScript.Level4StarsEasy];
		LevelStarIcon [10].sprite = StarsSprite [GlobalControllerScript.Level4StarsMedium];
		LevelStarIcon [11].sprite = StarsSprite [GlobalControllerScript.Level4StarsHard];
		
		LevelStarIcon [12].sprite = StarsSprite [GlobalControllerScript.Level5StarsEasy];
		LevelStarIcon [13].sprite = StarsSprite [GlobalControllerScript.Level5StarsMedium];
		LevelStarIcon [14].sprite = StarsSprite [GlobalControllerScript.Level5StarsHard];

		LevelStarIcon [15].sprite = StarsSprite [GlobalControllerScript.Level6StarsEasy];
		LevelStarIcon [16].sprite = StarsSprite [GlobalControllerScript.Level6StarsMedium];
		LevelStarIcon [17].sprite = StarsSprite [GlobalControllerScript.Level6StarsHard];
		
		LevelStarIcon [18].sprite = StarsSprite [GlobalControllerScript.Level7StarsEasy];
		LevelStarIcon [19].sprite = StarsSprite [GlobalControllerScript.Level7StarsMedium];
		LevelStarIcon [20].sprite = StarsSprite [GlobalControllerScript.Level7StarsHard];

		LevelStarIcon [21].sprite = StarsSprite [GlobalControllerScript.Level8StarsEasy];
		LevelStarIcon [22].sprite = StarsSprite [GlobalControllerScript.Level8StarsMedium];
		LevelStarIcon [23].sprite = StarsSprite [GlobalControllerScript.Level8StarsHard];
		
		LevelStarIcon [24].sprite = StarsSprite [GlobalControllerScript.Level9StarsEasy];
		LevelStarIcon [25].sprite = StarsSprite [GlobalControllerScript.Level9StarsMedium];
		LevelStarIcon [26].sprite = StarsSprite [GlobalControllerScript.Level9StarsHard];

		LevelStarIcon [27].sprite = StarsSprite [GlobalControllerScript.Level10StarsEasy];
		LevelStarIcon [28].sprite = StarsSprite [GlobalControllerScript.Level10StarsMedium];
		LevelStarIcon [29].sprite = StarsSprite [GlobalControllerScript.Level10StarsHard];

	
	}

}
