/// <summary>
/// Interface para realizar tweening.
/// </summary>
public interface UITweenFunction
{
	/// <summary>
	/// Computa o valor da interpolação segundo o progresso e a mudança.
	/// </summary>
	/// <param name="beginning">Valor inicial.</param>
	/// <param name="change">Mudança de valor total final.</param>
	/// <param name="t">Valores na faixa [0, 1].</param>
	float Value(float beginning, float change, float t);
}
