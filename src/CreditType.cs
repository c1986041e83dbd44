/// <summary>
/// Two credit kinds, Hard and Soft, numbered implicitly from zero.
/// </summary>
public enum CreditType {
    Hard,
    Soft
}
