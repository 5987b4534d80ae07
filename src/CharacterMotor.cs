/*
 * Moves an object along grid lines on the XZ plane. A requested DesiredDirection is held until
 * raycasts show the way is clear; then the object snaps to whole-number X and Z, switches its move
 * direction and raises MoveDirectionChanged. Trigger contacts retry the pending turn and stop the
 * object when its current way is blocked. ShouldHandleCollision lets an owner decide which
 * colliders count as obstacles, while Collided reports every trigger contact regardless.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Carries one contact for Collided and ShouldHandleCollision; ContactJustBegan is true only for
/// trigger-enter reports.
/// </summary>
public class CharacterMotorEventArgs : System.EventArgs
{
	public CharacterMotorEventArgs (CharacterMotor motor, Collider collider, bool contactJustBegan = false)
	{
		Motor = motor;
		Collider = collider;
		ContactJustBegan = contactJustBegan;
	}
	
	public CharacterMotor Motor {
		get;
		set;
	}
	public Collider Collider {
		get;
		set;
	}
	public bool ContactJustBegan {
		get;
		set;
	}
}

public class CharacterMotor : MonoBehaviour
{
	/// <summary>
	/// Up to Left run from 0 to 3 clockwise, so a rotation can step through them by adding or
	/// subtracting one; None and Count lie outside that range.
	/// </summary>
	public enum Direction
	{
		None = -1,
		Up = 0,
		Right = 1,
		Down = 2,
		Left = 3,
		Count = 4
	}
	
	/// <summary>
	/// Returning false makes the given collider ignored both for blocking checks and for trigger
	/// handling.
	/// </summary>
	public delegate bool CollisionResponseEventHandler (object sender, CharacterMotorEventArgs args);
	public event EventHandler MoveDirectionChanged;
	public event EventHandler Collided;
	public event CollisionResponseEventHandler ShouldHandleCollision;
	
	/// <summary>
	/// Distance, in units of the move direction, by which the blocking rays start behind and ahead
	/// of the object.
	/// </summary>
	public const float MovementProbeFactor = 0.2f;
	[SerializeField]
	float speed = 2;
	Direction currentDirection = Direction.None;
	/// <summary>
	/// Buffered request; it stays set until a turn succeeds or StopMotion clears it.
	/// </summary>
	Direction desiredDirection = Direction.None;
	Vector3 moveDirection = Vector3.zero;
	
	Dictionary<Direction, Vector3> _directionVectors;
	Dictionary<Direction, Direction> _oppositeDirections;

	public float Speed {
		get {
			return speed;
		}
	}
	
	public Direction CurrentDirection {
		get {
			return currentDirection;
		}
	}
	
	public Direction DesiredDirection {
		get {
			return desiredDirection;
		}
		set {
			desiredDirection = value;
		}
	}
	
	public Dictionary<Direction, Vector3> DirectionVectors {
		get {
			if (_directionVectors == null) {
				_directionVectors = new Dictionary<Direction, Vector3> ();
				_directionVectors [Direction.None] = new Vector3 (0, 0, 0);
				_directionVectors [Direction.Up] = new Vector3 (0, 0, 1);
				_directionVectors [Direction.Down] = new Vector3 (0, 0, -1);
				_directionVectors [Direction.Left] = new Vector3 (-1, 0, 0);
				_directionVectors [Direction.Right] = new Vector3 (1, 0, 0);
			}

			return _directionVectors;
		}
	}
	
	public Dictionary<Direction, Direction> OppositeDirections {
		get {
			if (_oppositeDirections == null) {
				_oppositeDirections = new Dictionary<Direction, Direction> ();
				_oppositeDirections [Direction.Up] = Direction.Down;
				_oppositeDirections [Direction.Down] = Direction.Up;
				_oppositeDirections [Direction.Left] = Direction.Right;
				_oppositeDirections [Direction.Right] = Direction.Left;
			}

			return _oppositeDirections;
		}
	}
	
	public Vector3 MoveDirection {
		get {
			return moveDirection;
		}
	}
	
	public void Awake ()
	{
		StopMotion ();
	}
	
	public void StopMotion ()
	{
		moveDirection = Vector3.zero;
		currentDirection = Direction.None;
		desiredDirection = Direction.None;
	}
	
	public void Start ()
	{
	
	}
	
	public void Update ()
	{
		ProcessMotion ();
	}
	
	public void ProcessMotion ()
	{
		ChangeDirectionIfNeeded ();
		UpdatePosition ();
	}
	
	void ChangeDirectionIfNeeded ()
	{
		if (IsDirectionChangeNeeded () && CanChangeDirection ()) {
			ChangeDirection ();
		}
	}
	
	bool IsDirectionChangeNeeded ()
	{
		return
			desiredDirection != Direction.None &&
				desiredDirection != currentDirection;
	}
	
	/// <summary>
	/// Snapping happens only when the turn is allowed, so the new heading starts exactly on a grid
	/// line.
	/// </summary>
	bool CanChangeDirection ()
	{
		bool canChange = CanMoveTowardDirection (desiredDirection);
		
		if (canChange) {
			SnapToGrid ();
		}

		return canChange;
	}
	
	bool IsMoving ()
	{
		return moveDirection.magnitude > 0;
	}
	
	void SnapToGrid ()
	{
		// Rounds X and Z and keeps Y: (3.48, 0.5, 7.02) becomes (3, 0.5, 7).
		transform.position = new Vector3 (Mathf.Round (transform.position.x), transform.position.y, Mathf.Round (transform.position.z));
	}
	
	void UpdatePosition ()
	{
		if (!IsMoving ()) {
			return;
		}

		// Frame-rate independent: at speed 2 and a 0.016-second frame the object moves 0.032
		// units.
		transform.position += moveDirection * speed * Time.deltaTime;
	}
	
	public bool MovingHorizontally ()
	{
		return (currentDirection == Direction.Left || currentDirection == Direction.Right);
	}
	
	public bool MovingVertically ()
	{
		return (currentDirection == Direction.Up || currentDirection == Direction.Down);
	}
	
	bool CanMoveTowardDirection (Direction direction)
	{
		RaycastHit hitInfo;
		// Two one-unit rays are cast in the tested direction, one starting 0.2 units behind and
		// one 0.2 units ahead along the current motion; when the object is stationary, both start
		// at the same point. A hit blocks the move only if the collision filter accepts its
		// collider.
		if (Physics.Raycast (transform.position - (moveDirection * MovementProbeFactor), DirectionVectors [direction], out hitInfo, 1) &&
		    IsAllowedToHandleCollision (hitInfo.collider)) {
			return false;
		}
		if (Physics.Raycast (transform.position + (moveDirection * MovementProbeFactor), DirectionVectors [direction], out hitInfo, 1) &&
			IsAllowedToHandleCollision (hitInfo.collider)) {
			return false;
		}

		return true;
	}

	void NotifyCollision (Collider collider, bool contactJustBegan = false)
	{
		if (Collided != null) {
			Collided (this, new CharacterMotorEventArgs (this, collider, contactJustBegan));
		}
	}

	public Direction InvertDirection (Direction direction)
	{
		Direction oppositeDirection = Direction.None;
		// None and Count have no entry, so they map to None.
		if (!OppositeDirections.TryGetValue (direction, out oppositeDirection)) {
			oppositeDirection = Direction.None;
		}
		return oppositeDirection;
	}
	
	void ChangeDirection ()
	{
		currentDirection = desiredDirection;
		moveDirection = GetVersorWithDirection (currentDirection);
		desiredDirection = Direction.None;
		
		NotifyDirectionChange ();
	}
	
	void NotifyDirectionChange ()
	{
		if (MoveDirectionChanged != null) {
			MoveDirectionChanged (this, null);
		}
	}
	
	bool IsOppositeDirection (Direction reference, Direction direction)
	{
		return OppositeDirections.ContainsKey (direction) && reference == OppositeDirections [direction];
	}
	
	public Vector3 GetVersorWithDirection (Direction direction)
	{
		return DirectionVectors [direction];
	}
	
	public void OnTriggerEnter (Collider other)
	{
		HandleTriggerEnterIfAllowed (other);
		NotifyCollision (other, true);
	}
	
	void HandleTriggerEnterIfAllowed (Collider other)
	{
		if (!IsAllowedToHandleCollision (other)) {
			return;
		}
		
		ChangeDirectionIfNeeded ();
	}
	
	bool IsAllowedToHandleCollision (Collider other)
	{
		// With no subscriber every collider counts; with several subscribers, the multicast
		// delegate returns only the last handler's answer.
		return
			ShouldHandleCollision == null ||
				ShouldHandleCollision (this, new CharacterMotorEventArgs (this, other));
	}
	
	public void OnTriggerStay (Collider other)
	{
		HandleTriggerStayIfAllowed (other);
		NotifyCollision (other);
	}
	
	void HandleTriggerStayIfAllowed (Collider other)
	{
		if (!IsAllowedToHandleCollision (other)) {
			return;
		}
		
		SnapToGrid ();
		
		ChangeDirectionIfNeeded ();
		
		// StopMotion also clears any pending request, so the object stays still until a new
		// DesiredDirection is set.
		if (!CanMoveTowardDirection (currentDirection)) {
			StopMotion ();
		}
	}
}
