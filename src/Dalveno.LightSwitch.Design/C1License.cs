/// <summary>
/// Two long constants with fixed values: Value and Trial (30).
/// </summary>
public enum C1License : long
{
    Value = 626405184000000000L,
    Trial = 30L,
}
