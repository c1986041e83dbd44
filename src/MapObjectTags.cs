/// <summary>
/// Collection of constant strings representing MapObject tags
/// </summary>
public static class MapObjectTags {
    public const string HERO_TAG = "Hero";
    public const string TREE_TAG = "Tree";
    /// <summary>
    /// Lower-case first letter, unlike the MonsterFlying and MonsterGround texts in
    /// MapObjectCategory; matching these strings with == is case-sensitive.
    /// </summary>
    public const string MONSTER_FLYING_TAG = "monsterFlying";
    public const string MONSTER_GROUND_TAG = "monsterGround";
    public const string CAVEMAN_MELEE_TAG = "CavemanMelee";
    public const string CAVEMAN_RANGED_TAG = "CavemanRanged";
    public const string TAR_TAG = "Tar";
    /// <summary>
    /// Value PathObjects differs from the constant's name.
    /// </summary>
    public const string PATH_SPRITE_TAG = "PathObjects";
    public const string SCORCHED_EARTH_TAG = "ScorchedEarth";
}
