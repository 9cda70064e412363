/// <summary>
/// Long-backed enum holding two fixed numeric constants, Value and Trial.
/// </summary>
public enum C1License : long
{
    Value = 626405184000000000L,
    Trial = 30L,
}
