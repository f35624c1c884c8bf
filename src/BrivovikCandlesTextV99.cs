// Text display modes for the candles
/// <summary>
/// Declared outside any namespace, so it is visible without a using directive.
/// </summary>
public enum BrivovikCandlesTextV99
{
	AllText,
	Debug = AllText,
	Normal,
	Off
}
