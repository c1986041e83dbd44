using UnityEngine;
using System.Collections;

/// <summary>
/// The three stars of a stage, on the map markers and in the stage select popup: SetRank shows
/// them at once, SetRankAnimated lights the earned ones one after another.
/// </summary>
public class RankController : StageSelectRankController
{
	public float starDelay = 0.3f;

	public void SetRank(RankStar rank)
	{
		StopAllCoroutines();
		Rank = rank;
	}

	public void SetRankAnimated(RankStar rank)
	{
		StopAllCoroutines();
		StartCoroutine(LightStars(rank));
	}

	private IEnumerator LightStars(RankStar rank)
	{
		foreach (tk2dSprite star in new tk2dSprite[] { rank1, rank2, rank3 })
		{
			star.spriteId = star.GetSpriteIdByName(notEarnedStarName);
		}
		for (int stars = 1; stars <= (int)rank; stars++)
		{
			yield return new WaitForSeconds(starDelay);
			Rank = (RankStar)stars;
		}
	}
}
