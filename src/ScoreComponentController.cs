using UnityEngine;

/// <summary>
/// One score line of the victory screen: its category, its component and the points it shows.
/// </summary>
public class ScoreComponentController : MonoBehaviour
{
    #region Instance fields
    [SerializeField]
    private string scoreCategory;
    [SerializeField]
    private UIComponent component;
    [SerializeField]
    private UITextController pointValueText;
    private int pointValue;
    #endregion

    #region Instance properties
    public string ScoreCategory { get { return scoreCategory; } }

    /// <summary>
    /// The serialized component, else the one on this object.
    /// </summary>
    public UIComponent Component
    {
        get
        {
            if (component == null)
            {
                component = GetComponent<UIComponent>();
            }
            return component;
        }
    }

    /// <summary>
    /// The serialized text, else the first one on this object or below it.
    /// </summary>
    private UITextController PointValueText
    {
        get
        {
            if (pointValueText == null)
            {
                pointValueText = GetComponentInChildren<UITextController>();
            }
            return pointValueText;
        }
    }

    public int PointValue
    {
        get { return pointValue; }
        set
        {
            pointValue = value;
            if (PointValueText != null)
            {
                PointValueText.SetText(pointValue.ToString());
            }
        }
    }
    #endregion
}
