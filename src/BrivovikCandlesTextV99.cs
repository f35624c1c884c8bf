// Text display modes for the candles
public enum BrivovikCandlesTextV99
{
	/// <summary>
	/// Declared outside any namespace, so it is visible without a using directive.
	/// </summary>
	AllText,
	Debug = AllText,
	Normal,
	Off
}
