using UnityEngine;

/// <summary>
/// Tipo de função de interpolação.
/// </summary>
public enum InterpolationFunctions
{
	/// <summary>
	/// Order sets the underlying values 0 to 3; reordering changes any stored numeric value.
	/// </summary>
	LinearFunction,
	QuadraticEaseInFunction,
	QuadraticEaseOutFunction,
	QuadraticEaseInOutFunction
}
