/*
 * Enemy that chases only what it sees: besides the base check, a frontal raycast within detection
 * distance must hit the target's own collider first.
 */
using UnityEngine;

public class SightedEnemyController : EnemyController {
	public SightedEnemyController()
	{
	}
	
	public bool IsTransformSighted(Transform transformToSight)
	{
		RaycastHit hit;
		if (!FrontalRaycast(out hit, PlayerDetectionDistance)) {
			return false;
		}
		bool isFirstColliderHit = transformToSight.gameObject == hit.collider.gameObject;
		return isFirstColliderHit;
	}
	
	public override bool CanChaseTransform(Transform transformToChase)
	{
		return base.CanChaseTransform(transformToChase) && IsTransformSighted(transformToChase);
	}
}
