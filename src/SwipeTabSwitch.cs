/*
 * Turns a horizontal mouse or touch swipe over this object into switching to the next or previous
 * leaderboard. The press records the start x, dragging updates the current x, and the release
 * compares them.
 */
using UnityEngine;

public class SwipeTabSwitch : Multitouchable {

    private float xStartPos;
    private float xCurrentPos;

    void OnMouseDown()
    {
        xStartPos = Input.mousePosition.x;
        // Resetting the current x means that a tap with no drag gives a delta of 0.
        xCurrentPos = xStartPos;
    }

    void OnMouseDrag()
    {
        xCurrentPos = Input.mousePosition.x; 
    }

    void OnMouseUp()
    {
        // A positive delta means the pointer moved left. A leftward swipe of more than 10 pixels
        // shows the next leaderboard, and a rightward one the previous.
        float deltaX = xStartPos - xCurrentPos;

        if (deltaX > 10)
        {
            // show next leaderboard
            GPSManager.instance.NextLeaderboard();
        }
        else if (deltaX < -10)
        {
            // show previous leaderboard
            GPSManager.instance.PreviousLeaderboard();
        }
    }
}
