/*
 * Forwards mouse phases from a UIControl as a Unity message. Awake registers
 * OnInterestingMousePhase with the control on the serialized GameObject, once per configured
 * state. Each callback then sends messageName, with the event args, to this GameObject and does
 * not require a receiver.
 */
using UnityEngine;

public class UIAction : MonoBehaviour
{
    [SerializeField]
    private GameObject uiControlGameObject;
    [SerializeField]
    private UIControl.State[] states;
    [SerializeField]
    private string messageName;

    public void Awake()
    {
        if (uiControlGameObject != null)
        {
            RegisterToControl(uiControlGameObject.GetComponent<UIControl>());
        }
    }

    public void RegisterToControl(UIControl control)
    {
        if (control == null)
        {
            return;
        }

        foreach (var state in states)
        {
            control.RegisterMouseEventHandler(OnInterestingMousePhase, state);
        }
    }

    public void OnInterestingMousePhase(UIControl control, System.EventArgs args)
    {
        if (control == null || messageName == null)
        {
            return;
        }

        SendMessage(messageName, args, SendMessageOptions.DontRequireReceiver);
    }
}
