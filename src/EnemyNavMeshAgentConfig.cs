/*
 * Inspector-editable speed and acceleration limits for an enemy's navigation agent, exposed as
 * read-write properties.
 */
using UnityEngine;

public class EnemyNavMeshAgentConfig : MonoBehaviour {
	
	[SerializeField]
	float maxSpeed;
	
	[SerializeField]
	float maxAcceleration;
	
	public float MaxSpeed
	{
		get {
			return this.maxSpeed;
		}
		set {
			this.maxSpeed = value;
		}
	}
	
	public float MaxAcceleration
	{
		get {
			return this.maxAcceleration;
		}
		set {
			this.maxAcceleration = value;
		}
	}
}
