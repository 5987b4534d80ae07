using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Turns a drag into one of four directions and stops tracking that pointer once a direction is
/// recognised, so one swipe yields one move.
/// </summary>
public class PlayerPointerInputCoordinator : PlayerInputCoordinator
{
    int moveDeadZone  = 30;
    int moveMaxRange = 180;

    Dictionary<int, Vector2> pointers = new Dictionary<int, Vector2>();

    public PlayerPointerInputCoordinator()
    {
    }

    public void BeginTrackingPointer(int pointerId, Vector2 position, PlayerController playerController)
    {
        // A pointer already being tracked keeps its original start position.
        if (pointers.ContainsKey(pointerId)) {
            return;
        }

        pointers[pointerId] = position;
    }

    public void ContinueTrackingPointer(int pointerId, Vector2 position, PlayerController playerController)
    {
        if (!pointers.ContainsKey(pointerId)) {
            return;
        }

        // The swipe is measured from where the pointer first touched, not from its previous
        // position, so slow drags still accumulate toward the dead zone.
        Vector3 moveDirection = NormalizedMoveDirectionFromPositions(pointers[pointerId], position);
        RecognizeMovementIfPossible(pointerId, moveDirection, playerController);
    }

    Vector3 NormalizedMoveDirectionFromPositions(Vector2 startPosition, Vector2 endPosition)
    {
        // A vector is just two scaler values - X and Y.
        // It is defined relative to the (0, 0), by its X and Y values.
        // This instantiation creates a vector that has X and Y relative to the end position, 
        // by subtracting the end position from the starting position.
        var moveVector = (Vector3)(startPosition - endPosition);

        // Clamp between a min and max value
        moveVector.x = Mathf.Clamp(moveVector.x, -moveMaxRange, moveMaxRange);
        // Each axis is clamped to 180 before the dead-zone test, so a long diagonal drag has a
        // magnitude of at most about 254.
        moveVector.y = Mathf.Clamp(moveVector.y, -moveMaxRange, moveMaxRange);
        // Screen positions are two-dimensional; z is forced to zero so the angle below uses only x
        // and y.
        moveVector.z = 0f;

        return NormalizedMoveDirectionFromVector(moveVector);
    }

    Vector3 NormalizedMoveDirectionFromVector(Vector3 moveVector)
    {
        // The dead zone is 30 pixels: a drag of (20, 20) has a magnitude of about 28 and gives no
        // direction.
        if (!IsMoveVectorOverDeadZone(moveVector)) {
            return Vector3.zero;
        }

        // Determining where the player should move is done here. The move vector
        // is interpreted as a number of degrees that are relative to the (0, 1, 0) vector.
        Vector3 moveDirection = Vector3.zero;

        Vector3 directionVector = new Vector3(moveVector.x, moveVector.y, moveVector.z);
        directionVector.Normalize();
        Vector3 upVector = new Vector3(0, 1, 0);

        // Want to find the angle, in degrees, between the two vectors.
        var angle = Vector3.Angle(upVector, directionVector);
        // moveVector is start minus end, so a positive x means the pointer moved left.
        var left = moveVector.x > 0f;

        var panFuzz = 35f;
        var topPan = 0f - panFuzz;
        var botPan = panFuzz;
        var rightPan = 90 - panFuzz;
        var leftPan = 90 + panFuzz;
        var bottomBotPan = 180 - panFuzz;
        var bottomTopPan = 180 + panFuzz;

        // Each band is 35 degrees either side of 0, 90 and 180. Angles of 35 to 55 and 125 to 145
        // fall outside every band and give no move. The topPan and bottomTopPan bounds are never
        // reached, because Vector3.Angle returns 0 to 180.
        if (angle >= topPan && angle <= botPan) {
            moveDirection = new Vector3(0f, 0f, -1f);
        } else if (angle >= rightPan && angle <= leftPan) {
            moveDirection = new Vector3((left ? -1 : 1), 0f, 0f);
        } else if (angle >= bottomBotPan && angle <= bottomTopPan) {
            moveDirection = new Vector3(0f, 0f, 1f);
        }

        return moveDirection;
    }

    bool IsMoveVectorOverDeadZone(Vector3 moveVector)
    {
        // If the player has not dragged far enough for a move to be recognized...
        return (moveVector.magnitude > moveDeadZone);
    }

    void RecognizeMovementIfPossible(int pointerId, Vector3 moveDirection, PlayerController playerController)
    {
        CharacterMotor.Direction moveDir = CharacterMotor.Direction.None;

        // These exact comparisons only work because the vectors above are built from whole unit
        // components.
        if (moveDirection == new Vector3(1f, 0f, 0f)) {
            moveDir = CharacterMotor.Direction.Right;
        } else if (moveDirection == new Vector3(-1f, 0f, 0f)) {
            moveDir = CharacterMotor.Direction.Left;
        } else if (moveDirection == new Vector3(0f, 0f, 1f)) {
            moveDir = CharacterMotor.Direction.Up;
        } else if (moveDirection == new Vector3(0f, 0f, -1f)) {
            moveDir = CharacterMotor.Direction.Down;
        }

        if (moveDir != CharacterMotor.Direction.None) {
            playerController.SetDesiredDirection(moveDir);
            // Tracking ends only when a move was recognised; otherwise the same start position is
            // reused on later frames.
            EndTrackingPointer(pointerId);
        }
    }

    public void EndTrackingPointer(int pointerId)
    {
        if (!pointers.ContainsKey(pointerId)) {
            return;
        }

        pointers.Remove(pointerId);
    }

}
