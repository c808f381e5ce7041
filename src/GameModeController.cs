/*
 * Shows the saved best score for each of three game modes, using 0 when no score is stored.
 */
using UnityEngine;

public class GameModeController : MonoBehaviour
{
    public TextMesh oneWayScoreText, twoWayScoreText, timeScoreText;

    void Start()
    {
        oneWayScoreText.text = PlayerPrefs.GetInt("scoreOneWay", 0).ToString();
        twoWayScoreText.text = PlayerPrefs.GetInt("scoreTwoWay", 0).ToString();
        timeScoreText.text = PlayerPrefs.GetInt("scoreTime", 0).ToString();
    }
}
