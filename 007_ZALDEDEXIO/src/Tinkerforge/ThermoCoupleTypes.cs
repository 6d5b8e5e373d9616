namespace ZALDEDEX.IO.Tinkerforge
{
	/// <summary>
	/// Thermocouple types in the bricklet's byte encoding.
	/// </summary>
	public enum ThermoCoupleTypes : byte
	{
		B = 0,
		E = 1,
		J = 2,
		K = 3,
		N = 4,
		R = 5,
		S = 6,
		T = 7,
		G8 = 8,
		G32 = 9
	}
}
