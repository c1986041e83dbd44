/// <summary>
/// Carries one monster's name, speed, health, attack, and pebble and flower drop shares and
/// amounts.
/// </summary>
public struct MonsterDataModel {
    public string Name;

    public float Speed;

    public float Health;

    public AttackDamage Attack;

    public float PebbleDropAllocation;

    public float FlowerDropAllocation;

    public int PebbleAmount;

    public int FlowerAmount;
}
