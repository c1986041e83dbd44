/// <summary>
/// One piece of food on the altar, from the altar's XML list: the food's name (its sprite), its
/// place on the altar and its stack, which orders the pieces in depth.
/// </summary>
public class Food
{
	public string Name;
	public Vector2Serializable Position = new Vector2Serializable();
	public float Stack;
}
