using System;

public static class EnumUtil
{
	/// <summary>
	/// Every value of the enum T in declaration order.
	/// </summary>
	public static T[] GetValues<T>()
	{
		return (T[]) Enum.GetValues(typeof(T));
	}
}
