/// <summary>
/// Names three zone kinds numerically, with None as zero and therefore the default value.
/// </summary>
public enum ADCVideoZoneType {
    None = 0,
    Interstitial = 1,
    V4VC = 2
}
