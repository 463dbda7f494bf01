/// <summary>
/// Colours packed into one int as 0xRRGGBBAA, as the level scripts store them.
/// </summary>
public static class ColorUtil
{
	public static void UnpackInt( int packed, out byte r, out byte g, out byte b, out byte a )
	{
		r = (byte)( packed >> 24 );
		g = (byte)( packed >> 16 );
		b = (byte)( packed >> 8 );
		a = (byte)packed;
	}
}
