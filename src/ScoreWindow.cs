/*
 * Records a new best score for the current play mode in PlayerPrefs, fills the result labels from
 * GameController and works out a money reward for four categories. Update then counts each reward
 * up on screen one phase at a time (distance, overtakes, over-100 time, wrong-way time), then the
 * total. When the total finishes, it credits the balance through ShopManager, refreshes the money
 * label and activates the buttons. The phase and speed fields carry this sequence across frames.
 */
using UnityEngine;

public class ScoreWindow : MonoBehaviour
{
    private const float waitTime = 0.5f;
    /// <summary>
    /// Phases run in the declared order; none means idle, both before counting starts and after the
    /// total is paid.
    /// </summary>
    private enum ScorePhase
    {
        overallDistance,
        overtakes,
        over100,
        wrongWay,
        totalMoney,
        none
    }
    public TextMesh moneyText;
    public TextMesh scoreText;
    public TextMesh overallDistance;
    public TextMesh overallDistanceMoney;
    public TextMesh overtakes;
    public TextMesh overtakesMoney;
    public TextMesh over100;
    public TextMesh over100Money;
    public TextMesh wrongWay;
    public TextMesh wrongWayMoney;
    public TextMesh totalMoney;
    public GameObject[] buttons;

    private ScorePhase scorePhase = ScorePhase.none;
    private float overallDistanceCurr;
    private float overtakesCurr;
    private float over100Curr;
    private float wrongWayCurr;
    private float totalMoneyCurr;
    private int overallDistanceMoneyCount;
    private int overtakesMoneyCount;
    private int over100MoneyCount;
    private int wrongWayMoneyCount;
    private int totalMoneyCount;
    /// <summary>
    /// Units counted per second, 100 for the four category phases, then replaced so the total's
    /// count matches the coin sound.
    /// </summary>
    private float speed = 100;
    void Start()
    {
        // Only these three modes keep a best score. PlayerPrefs.GetInt returns 0 for a missing
        // key, so the first positive score is stored.
        if (Global.playModeType == Global.PlayModeType.one_line)
        {
            if (GameController.instance.score > PlayerPrefs.GetInt("scoreOneWay"))
            {
                PlayerPrefs.SetInt("scoreOneWay", (int)GameController.instance.score);
            }
        }
        else if (Global.playModeType == Global.PlayModeType.two_line)
        {
            if (GameController.instance.score > PlayerPrefs.GetInt("scoreTwoWay"))
            {
                PlayerPrefs.SetInt("scoreTwoWay", (int)GameController.instance.score);
            }
        }
        else if (Global.playModeType == Global.PlayModeType.daily_race)
        {
            if (GameController.instance.score > PlayerPrefs.GetInt("scoreTime"))
            {
                PlayerPrefs.SetInt("scoreTime", (int)GameController.instance.score);
            }
        }
        scoreText.text = ((int)GameController.instance.score).ToString();
        overallDistance.text = GameController.instance.distanceTravelled.ToString() + " m";
        overtakes.text = GameController.instance.playerObj.overTaked.ToString();
        over100.text = GameController.instance.over100Time.ToString() + " s";
        wrongWay.text = GameController.instance.oppositeDirectionTime + " s";
        moneyText.text = ((int)ShopManager.instance.GetMoney()).ToString();
        // One coin per 10 m, 15 per overtake, 0.6 per second over 100 and 1 per wrong-way second,
        // each truncated. For example, 1234 m gives 123, 3 overtakes give 45, 12.5 s gives 7 and
        // 8.9 s gives 8, for a total of 183.
        overallDistanceMoneyCount = (int)(GameController.instance.distanceTravelled / 10f);
        overtakesMoneyCount = GameController.instance.playerObj.overTaked * 15;
        over100MoneyCount = (int)(GameController.instance.over100Time * 0.6f);
        wrongWayMoneyCount = (int)(GameController.instance.oppositeDirectionTime);
        totalMoneyCount = overallDistanceMoneyCount + overtakesMoneyCount + over100MoneyCount + wrongWayMoneyCount;
        StartCounting();
    }

    void StartCounting()
    {
        scorePhase = ScorePhase.overallDistance;
        overallDistanceCurr = 0;
        overtakesCurr = 0;
        over100Curr = 0;
        wrongWayCurr = 0;
        totalMoneyCurr = 0;
    }

    void Update()
    {
        if (scorePhase == ScorePhase.overallDistance)
        {
            // Each frame adds elapsed time times speed. On reaching the target, the value is
            // clamped so the label ends exactly on it, and the next phase starts on the following
            // frame. A target of 0 completes in the first frame.
            overallDistanceCurr += Time.deltaTime * speed;
            if (overallDistanceCurr >= overallDistanceMoneyCount)
            {
                overallDistanceCurr = overallDistanceMoneyCount;
                scorePhase = ScorePhase.overtakes;
            }
            overallDistanceMoney.text = ((int)overallDistanceCurr).ToString();
        }
        else if (scorePhase == ScorePhase.overtakes)
        {
            overtakesCurr += Time.deltaTime * speed;
            if (overtakesCurr >= overtakesMoneyCount)
            {
                overtakesCurr = overtakesMoneyCount;
                scorePhase = ScorePhase.over100;
            }
            overtakesMoney.text = ((int)overtakesCurr).ToString();
        }
        else if (scorePhase == ScorePhase.over100)
        {
            over100Curr += Time.deltaTime * speed;
            if (over100Curr >= over100MoneyCount)
            {
                over100Curr = over100MoneyCount;
                scorePhase = ScorePhase.wrongWay;
            }
            over100Money.text = ((int)over100Curr).ToString();
        }
        else if (scorePhase == ScorePhase.wrongWay)
        {
            wrongWayCurr += Time.deltaTime * speed;
            if (wrongWayCurr >= wrongWayMoneyCount)
            {
                wrongWayCurr = wrongWayMoneyCount;
                scorePhase = ScorePhase.totalMoney;

                // Sets the total to count for as long as the coin sound plays; for example, 183
                // coins over a 1.5 s clip gives 122 per second.
                speed = (float)totalMoneyCount / SoundManager.instance.GetCoinSoundLength();

                SoundManager.instance.PlayCoinSound();
            }

            wrongWayMoney.text = ((int)wrongWayCurr).ToString();
        }
        else if (scorePhase == ScorePhase.totalMoney)
        {
            totalMoneyCurr += Time.deltaTime * speed;
            if (totalMoneyCurr >= totalMoneyCount)
            {
                totalMoneyCurr = totalMoneyCount;
                // Runs once, because the phase becomes none in the same step.
                ShopManager.instance.CreditBalance(totalMoneyCount, SwrveEventsHelper.Currency, 0d);

                moneyText.text = ShopManager.instance.GetMoney().ToString();
                // The buttons appear only after the reward has been credited.
                for (int i = 0; i < buttons.Length; i++)
                {
                    buttons[i].SetActive(true);
                }
                scorePhase = ScorePhase.none;
            }

            totalMoney.text = ((int)totalMoneyCurr).ToString();
        }
    }
}
