/*
 * Declares the message callback delegates, taking zero to five arguments, and a static class of
 * shared numeric constants.
 */
using UnityEngine;

public delegate void Callback();
/// <summary>
/// Every argument is passed by ref, so a handler can write a value back to the broadcaster. The
/// GetNuts query in ShowPanelOnBucks relies on this.
/// </summary>
public delegate void Callback< Type1 >( ref Type1 Argument1 );
public delegate void Callback< Type1, Type2 >( ref Type1 Argument1, ref Type2 Argument2 );
public delegate void Callback< Type1, Type2, Type3 >( ref Type1 Argument1, ref Type2 Argument2, ref Type3 Argument3 );
public delegate void Callback< Type1, Type2, Type3, Type4 >( ref Type1 Argument1, ref Type2 Argument2, ref Type3 Argument3, ref Type4 Argument4 );
public delegate void Callback< Type1, Type2, Type3, Type4, Type5 >( ref Type1 Argument1, ref Type2 Argument2, ref Type3 Argument3, ref Type4 Argument4, ref Type5 Argument5 );

public static class Constants
{
	public const int s_SafetyLoopCount = 32;
	public const float s_SmallDelta = 0.0001f;
	public const float s_Log2 = 0.30103f;
	public const float s_HalfPi = Mathf.PI * 0.5f;
	public const float s_TwoPi = Mathf.PI * 2.0f;
	
	public const float s_DegreesInCircle = 360.0f;
	/// <summary>
	/// Computed at compile time from the constant above: 360 * 0.5 gives 180.
	/// </summary>
	public const float s_HalfDegreesInCircle = s_DegreesInCircle * 0.5f;
	
	public const int s_MinRGBA = 0;
	public const int s_MaxRGBA = 255;
	
	public const int s_CullDistance = 100000;
}
