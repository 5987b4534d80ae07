using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Shows one of a list of components at a time, e.g. the states of a toggle icon.
/// </summary>
[RequireComponent(typeof(UIComponent))]
public class EnumeratedComponentController : MonoBehaviour
{
    #region Instance fields
    [SerializeField]
    private List<UIComponent> components;
    private UIComponent mainComponent;
    #endregion

    #region Instance properties
    public UIComponent MainComponent
    {
        get
        {
            if (mainComponent == null)
            {
                mainComponent = GetComponent<UIComponent>();
            }
            return mainComponent;
        }
    }
    #endregion

    #region Instance methods
    /// <summary>
    /// An index outside the list hides them all.
    /// </summary>
    public void SetVisibleComponentIndex(int index)
    {
        if (components == null)
        {
            return;
        }

        for (int i = 0; i < components.Count; i++)
        {
            components[i].Hidden = i != index;
        }
    }
    #endregion
}
