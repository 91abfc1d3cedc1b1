/*
 * Ends the game with message index 6 when this object hits a Terrain- or Road-tagged collider,
 * unless GameOver is already set.
 */
using UnityEngine;

public class GoodBox : MonoBehaviour
{
	void Start ()
	{

	}

	void OnCollisionEnter(Collision Coll)
	{
		if(Coll.gameObject.tag == "Terrain" || Coll.gameObject.tag == "Road")
		{
			if(!FindObjectOfType<GameController>().GameOver)
			{
				FindObjectOfType<GameController>().GameOver = true;
				FindObjectOfType<GameController>().MessageIndex = 6;
			}

		}
	}
		

}
