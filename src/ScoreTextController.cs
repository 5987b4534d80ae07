/// <summary>
/// The HUD's score text.
/// </summary>
public class ScoreTextController : TextController
{
}
