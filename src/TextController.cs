/// <summary>
/// A HUD text, such as the inventory count.
/// </summary>
public class TextController : UITextController
{
}
