using UnityEngine;

/// <summary>
/// Sets the text of the TextMesh on its object or below it.
/// </summary>
public class UITextController : MonoBehaviour
{
    #region Instance fields
    private TextMesh textMesh;
    #endregion

    #region Instance properties
    private TextMesh TextMesh
    {
        get
        {
            if (textMesh == null)
            {
                textMesh = GetComponentInChildren<TextMesh>();
            }
            return textMesh;
        }
    }
    #endregion

    #region Instance methods
    public void SetText(string text)
    {
        if (TextMesh == null)
        {
            return;
        }

        TextMesh.text = text;
    }
    #endregion
}
