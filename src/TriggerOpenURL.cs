/*
 * On a left click allowed by ShouldExecuteAction, casts a ray through PickingCamera and opens URL
 * if it hits an object on layer 10 whose tag equals PickingTag.
 */
using UnityEngine;

public class TriggerOpenURL : MonoBehaviour
{
	public Camera PickingCamera;
	public string PickingTag;
	public string URL;
	public string[] ExecuteInScreens;
	public bool ForceExecution;
	
    public void Update()
    {
        if ( URL != null &&
			 PickingCamera != null &&
			 Input.GetMouseButtonDown( 0 ) &&
			 ShouldExecuteAction() )
        {
            Ray pickingRayFromMouse = PickingCamera.ScreenPointToRay( Input.mousePosition );
            RaycastHit pickingInformation;
            int layerMask = 1 << 10;

            if ( Physics.Raycast( pickingRayFromMouse, out pickingInformation, Mathf.Infinity, layerMask ) &&
                 pickingInformation.transform.tag == PickingTag )
            {
                Application.OpenURL( URL );
            }
        }
    }
	
	private bool ShouldExecuteAction()
	{
		// ForceExecution skips the screen check; otherwise the current screen of
		// MainMenuController.DefaultController must appear in ExecuteInScreens, and a null list
		// allows nothing.
		if ( ForceExecution )
		{
			return true;
		}
		
		if ( null != ExecuteInScreens )
		{
			string currentScreenName = MainMenuController.DefaultController.CurrentScreenName;
			
			foreach ( string screenName in ExecuteInScreens )
			{
				if ( screenName.Equals( currentScreenName ) )
				{
					return true;
				}
			}
		}
		
		return false;
	}
}
