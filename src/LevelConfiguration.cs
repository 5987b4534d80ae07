using UnityEngine;

/// <summary>
/// Configurações de scripting de fases, que é qualquer dado que o usuário(a) 
/// entra antes de iniciar uma fase.
/// </summary>
public static class LevelConfiguration
{
	/// <summary>
	/// Invalid is -1 so that Easy, Normal and Hard keep the values 0, 1 and 2.
	/// </summary>
	public enum DifficultySetting { Invalid = -1, Easy, Normal, Hard }

	public enum ControlSetting 
	{ 
		/// <summary>
		/// -1 keeps the real control options at 0 to 2, like DifficultySetting.
		/// </summary>
		Invalid = -1,
		Touch,
		VirtualDpad,
		Accelerometer
	}
}
