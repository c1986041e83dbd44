/*
 * Pairs a level number with an array of bundle keys, marked Serializable.
 */
using System;

[Serializable]
public struct PreLoadInfo {
    public int Level;
    public string[] bundleKeys;
}
