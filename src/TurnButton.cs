/*
 * A left or right steering button. While held, Update ramps the player's turnValue over 0.75
 * seconds up to ±1.25, and release tells the player to ease the turn back to zero.
 */
using UnityEngine;

public class TurnButton : Multitouchable {

    private const float maxTime = 0.75f;

    [System.NonSerialized]
    public bool buttonPressed = false;

    private float time = 0;
    public TurnSide turnSide = TurnSide.left;

    public enum TurnSide
    {
        left,
        right
    }

    public override void OnTouchDown(Vector3 touchPos)
    {
        buttonPressed = true;
        // The ramp starts at 0.1 seconds, so the first turnValue is already 1.25 × 0.1 / 0.75,
        // about 0.17.
        time = 0.1f;
    }

    public override void OnTouchUp()
    {
        buttonPressed = false;
        // lets resolve gradually, input changes to zero - not abruptly stopping
        GameController.instance.playerObj.turnToZero = true;
    }

    void Update()
    {
        if (buttonPressed)
        {
            // Time is capped at maxTime so that turnValue levels off at 1.25.
            if (time < maxTime)
                time += Time.deltaTime;
            else
                time = maxTime;

            // Left turns are negative. Half a second into a hold, turnValue is 1.25 × 0.5 / 0.75,
            // about 0.83, or -0.83 for left.
            GameController.instance.playerObj.turnValue = 1.25f * time / maxTime * (turnSide == TurnSide.left ? -1 : 1);
        }
    }

}
