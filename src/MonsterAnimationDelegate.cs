/// <summary>
/// A monster animation moment (a hit, the end of an attack or of the death clip).
/// </summary>
public delegate void MonsterAnimationDelegate();
