/*
 * Shows a rank as three star sprites, switching each between the earned and not-earned sprite
 * names whenever Rank is set.
 */
using UnityEngine;

public class StageSelectRankController : MonoBehaviour 
{	
	public tk2dSprite rank1;
	public tk2dSprite rank2;
	public tk2dSprite rank3;
	
	public RankStar Rank
	{
		get {return rank;}
		set 
		{
			rank = value;
			UpdateView();
		}
	}
	
	private RankStar rank;
	
	public string earnedStarName = "star_earned";
	public string notEarnedStarName = "star_not_earned";
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	private void UpdateView ()
	{
		// Earned stars fill from the left; for example, Two marks rank1 and rank2 as earned and
		// rank3 as not earned. Any RankStar value other than One, Two or Three leaves the sprites
		// as they were.
		switch (rank)
		{
			case RankStar.One : 
				rank1.spriteId = rank1.GetSpriteIdByName(earnedStarName);
				rank2.spriteId = rank2.GetSpriteIdByName(notEarnedStarName);
				rank3.spriteId = rank3.GetSpriteIdByName(notEarnedStarName);
				break;
			case RankStar.Two : 
				rank1.spriteId = rank1.GetSpriteIdByName(earnedStarName);
				rank2.spriteId = rank2.GetSpriteIdByName(earnedStarName);
				rank3.spriteId = rank3.GetSpriteIdByName(notEarnedStarName);
				break;
			case RankStar.Three : 
				rank1.spriteId = rank1.GetSpriteIdByName(earnedStarName);
				rank2.spriteId = rank2.GetSpriteIdByName(earnedStarName);
				rank3.spriteId = rank3.GetSpriteIdByName(earnedStarName);
				break;
		}
	}
}
