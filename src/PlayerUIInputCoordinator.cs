using UnityEngine;

public class PlayerUIInputCoordinator : PlayerInputCoordinator
{
    public PlayerUIInputCoordinator() : base()
    {
    }

    public PlayerModelUIInputCoordinator ModelCoordinator { get; set; }

    public override void Update(PlayerController playerController)
    {
        // This method will set the desired direction if the user has tapped some
        // in-game UI control or model.
        if (ModelCoordinator == null || ModelCoordinator.DesiredDirection == CharacterMotor.Direction.None) {
            return;
        }

        // The request is cleared after being forwarded, so one tap gives one direction request
        // even if the brain rejects it.
        playerController.SetDesiredDirection(ModelCoordinator.DesiredDirection);
        ModelCoordinator.DesiredDirection = CharacterMotor.Direction.None;
    }
}
