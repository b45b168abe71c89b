/// <summary>
/// Generic bit-flag helpers that box the value and cast it to int, so T must be an enum whose
/// underlying type is int, or the casts throw InvalidCastException. IsSet also reports a zero flag
/// as set when flags is zero too. Set ORs the bits in, Unset clears them and SetToZero resets them
/// all.
/// </summary>
public static class TPFlagsHelper
{
	public static bool IsSet<T>(T flags, T flag) where T : struct
	{
		int flagsValue = (int)(object)flags;
		int flagValue = (int)(object)flag;

		return (flagsValue & flagValue) != 0 || (flagValue == 0 && flagsValue == 0);
	}

	public static void Set<T>(ref T flags, T flag) where T : struct
	{
		int flagsValue = (int)(object)flags;
        int flagValue = (int)(object)flag;

        flags = (T)(object)(flagsValue | flagValue);
	}

	public static void Unset<T>(ref T flags, T flag) where T : struct
	{
		int flagsValue = (int)(object)flags;
        int flagValue = (int)(object)flag;

        flags = (T)(object)(flagsValue & (~flagValue));
	}

	public static void SetToZero<T>(ref T flags) where T : struct
	{
		flags = (T)(object)0;
	}
}
