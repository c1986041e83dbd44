/// <summary>
/// The stats that effects can modify.
/// </summary>
public enum StatID
{
	MinAttackDamage = 0,
	MaxAttackDamage = 1,
	MoveSpeed = 2,
	BaseAttackTime = 3,
	Defense = 4,
	Hp = 5
}
