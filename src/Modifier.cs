/*
 * Describes one stat change: an amount, how it combines, an amount for later stacks, and a
 * criteria string.
 */
using UnityEngine;

public class Modifier
{
    public static string CRITERIA_NONE = "NONE";

    public ModifierType type;
    public float amount = 1f;
    public float subsequentStackAmount = 1f;
    public string criteria = CRITERIA_NONE;

    public enum ModifierType
    {
        Multiplicative,
        Additive,
    }
}
