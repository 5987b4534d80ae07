/*
 * Keeps a row of objective icons under a container in step with two counts. Setting the target
 * resizes the icon list by instantiating or destroying prefab copies, then fans the icons out in
 * an arc. Setting the collected count switches each icon's visible state. The icon list is the
 * only record of the target, so its length is the count. Set NumberOfItemsCollected after
 * TargetNumberOfItems, because icons added when the list grows are not refreshed.
 */
using System.Collections.Generic;

using UnityEngine;

///////////////////////////////////////////////////////////////////////////////////////////////////
///
/// Class: InGameObjectiveController
///
/// A HUD controller that handles the onscreeen circular objective progress representation.
///
///////////////////////////////////////////////////////////////////////////////////////////////////

public class InGameObjectiveController : MonoBehaviour
{
    // Public API ---------------------------------------------------------------------

    public int TargetNumberOfItems
    {
        get { return iconGameObjects.Count; }
        set
        {
            // Resizing must come before positioning, since the layout loop walks the list at its
            // new length.
            SetIconListSize(value);
            SetIconPositions();
        }
    }

    public int NumberOfItemsCollected
    {
        get { return numberOfItemsCollected; }
        set
        {
            numberOfItemsCollected = value;
            SetIconsCollected();
        }
    }

    // Private data members -----------------------------------------------------------

    [SerializeField] private UIComponent iconContainer;
    [SerializeField] private UIComponent iconPlaceholder;
    [SerializeField] private GameObject iconPrefab;
    [SerializeField] private float      iconAngleDistance;

    private List<GameObject> iconGameObjects = new List<GameObject>();
    private int numberOfItemsCollected;

    // Private behaviors Misc ---------------------------------------------------------

    private void SetIconListSize (int size)
    {
        // A positive delta adds icons, a negative one removes them and zero does nothing; for
        // example, 3 icons and a size of 5 gives 2, while a size of 1 gives -2.
        int sizeDelta = size - TargetNumberOfItems;

        if (sizeDelta > 0)
            EnlargeIconListSize(sizeDelta);

        if (sizeDelta < 0)
            ReduceIconListSize(-sizeDelta);
    }

    private void EnlargeIconListSize (int sizeDelta)
    {
        for (int i = 0; i < sizeDelta; i++)
        {
            // Each copy's UIComponent is added to the container before the object joins the list.
            GameObject iconGameObject = Instantiate(iconPrefab) as GameObject;
            iconContainer.AddChildComponent(iconGameObject.GetComponent<UIComponent>());
            iconGameObjects.Add(iconGameObject);
        }
    }

    private void ReduceIconListSize (int sizeDelta)
    {
        // Icons are taken from the end of the list, and the Count check stops early when asked to
        // remove more than exist.
        for (int i = 0; i < sizeDelta && iconGameObjects.Count > 0; i++)
        {
            GameObject iconGameObject = iconGameObjects[iconGameObjects.Count - 1];
            iconGameObjects.Remove(iconGameObject);
            
            iconContainer.RemoveChildComponent(iconGameObject.GetComponent<UIComponent>());
            Destroy(iconGameObject);
        }
    }

    private void SetIconPositions ()
    {
        if (iconPlaceholder == null || iconContainer == null)
            return;

        // Angles start at half the total spread and step down, so the arc is centred on the
        // placeholder; 3 icons 20 degrees apart get 20, 0 and -20.
        float initialAngle =(TargetNumberOfItems - 1) * 0.5f * iconAngleDistance;
        float angle = initialAngle;
        
        for (int i = 0; i < TargetNumberOfItems; i++)
        {
            GameObject iconGameObject = iconGameObjects[i];
            if (iconGameObject == null)
                continue;
            
            Quaternion rotation = Quaternion.Euler(0, 0, angle);
            // Each icon takes the container-to-placeholder offset, rotated about the z axis by its
            // own angle.
            Vector3 localPosition = iconPlaceholder.transform.position - iconContainer.transform.position;
            localPosition = rotation * localPosition;
            
            iconGameObject.transform.localPosition = localPosition;
            angle -= iconAngleDistance;
        }
    }

    private void SetIconsCollected ()
    {
        for (int i = 0; i < TargetNumberOfItems; i++)
        {
            GameObject iconGameObject = iconGameObjects[i];
            if (iconGameObject == null)
                continue;
            
            EnumeratedComponentController iconController = iconGameObject.GetComponent<EnumeratedComponentController>();
            if (iconController == null)
                continue;
            
            // Icons below the collected count show component 1 and the rest show component 0; with
            // 2 of 5 collected, icons 0 and 1 show 1.
            bool collected = i < numberOfItemsCollected;
            iconController.SetVisibleComponentIndex(collected ? 1 : 0);
        }
    }
}
