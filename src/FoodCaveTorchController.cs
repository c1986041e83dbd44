/*
 * Positions and animates a food cave's right and left torches. SetUp moves each side to the
 * TorchData entry matching the orientation and sets both renderers' sorting order. The flame
 * properties switch each side's animator between the on and off clips.
 */
using UnityEngine;
using System.Linq;

public class FoodCaveTorchController : MonoBehaviour {
	public TorchData[] rightTorch;
	public TorchData[] leftTorch;
	
	public Transform rightTransform;
	public Transform leftTransform;

	public tk2dSprite rightSprite;
	public tk2dSprite leftSprite;
	
	public tk2dSpriteAnimator rightAnimator;
	public tk2dSpriteAnimator leftAnimator;
	
	public string torchOnClipName;
	public string torchOffClipName;
	
	public bool RightFlameOn{
		get{
			return rightAnimator.IsPlaying(torchOnClipName);
		}
		set{
			if(value){
				rightAnimator.Play(rightAnimator.GetClipByName(torchOnClipName));
			}else{
				rightAnimator.Play(rightAnimator.GetClipByName(torchOffClipName));
			}
		}
	}
	
	public bool LeftFlameOn{
		get{
			return leftAnimator.IsPlaying(torchOnClipName);
		}
		set{
			if(value){
				leftAnimator.Play(leftAnimator.GetClipByName(torchOnClipName));
			}else{
				leftAnimator.Play(leftAnimator.GetClipByName(torchOffClipName));
			}
		}
	}

	/// <summary>
	/// Every matching entry is applied in array order, so with duplicates the last match wins, and
	/// with no match a transform keeps its position. Back puts both torches at sorting order 5; any
	/// other orientation puts them at 7.
	/// </summary>
	public void SetUp(FoodCaveOrientation orientation){
		rightTorch.ToList().ForEach(data =>{
			if(data.orientation.Equals(orientation)){
				rightTransform.localPosition = data.position;
			}
		});
		leftTorch.ToList().ForEach(data =>{
			if(data.orientation.Equals(orientation)){
				leftTransform.localPosition = data.position;
			}
		});

		if(orientation.Equals(FoodCaveOrientation.Back)){
			rightSprite.GetComponent<Renderer>().sortingOrder = 5;
			leftSprite.GetComponent<Renderer>().sortingOrder  = 5;
		}else{
			rightSprite.GetComponent<Renderer>().sortingOrder = 7;
			leftSprite.GetComponent<Renderer>().sortingOrder  = 7;
		}
	}
}
