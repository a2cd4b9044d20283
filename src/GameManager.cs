/*
 * Runs a two-player bomb round as a scene-wide singleton. It keeps the score, counts down the
 * round clock, and holds lists of tiles, bombs and obstacles, to which bombs add themselves. When
 * a bomb explodes, TriggerChain finds that player's placed bombs in the same column or row with no
 * obstacle between. It flips the tiles between them to the owner and flags those bombs so they
 * explode in their own Update, which calls TriggerChain again. Chained bombs are tallied per
 * player and paid out in Update after a short pause, and Update also ends the round and plays each
 * player's death sound and effect once.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class GameManager : MonoBehaviour
{
    public GameObject m_DeathVFX1, m_DeathVFX2;
    public Material m_Player1BombTexture, m_Player2BombTexture, m_Player1TileTexture, m_Player2TileTexture;
    public PlayerController m_Player1, m_Player2;
    public TextMeshProUGUI m_P1ScoreText, m_P2ScoreText;

    [Header("Game Timer")]
    public TextMeshProUGUI m_TimerText;
    public GameObject m_GameOverPanel;

    [Header("Game Scoring")]
    [SerializeField]
    float m_P1Score = 0.0f, m_P2Score = 0.0f;
    public int m_OwnBombExplodeScore = 100;
    public int m_PerBombInChainScore = 1000;
    public int m_ThrowingEnemyBombScore = 50;


    public float m_RoundTime = 180.0f;
    float m_CurrentRoundTime = 0.0f;
    public bool m_GameOver = false;
    /// <summary>
    /// Chain count per player, accumulated across a cascade and paid out at m_PerBombInChainScore
    /// each once that player's timer runs out.
    /// </summary>
    int m_BombsChainedP1 = 0, m_BombsChainedP2 = 0;
    /// <summary>
    /// Reset to half a second on every TriggerChain call, so a cascade keeps delaying its payout
    /// until no bomb of that player has exploded for 0.5 s.
    /// </summary>
    float m_BombChainTimerP1 = 0.0f, m_BombChainTimerP2 = 0.0f;
    /// <summary>
    /// Record that a player's death sound and effect have already played, so they fire only once.
    /// </summary>
    bool m_PlayerDeath1 = false, m_PlayerDeath2 = false;

    public List<TileController> m_TileControllers = new List<TileController>();
    public List<BombScript> m_BombScripts = new List<BombScript>();
    public List<ObstacleScript> m_ObstacleScripts = new List<ObstacleScript>();

    /// <summary>
    /// Adds to that player's running total and refreshes that player's score text at once; player2
    /// false means player 1.
    /// </summary>
    public void AddToScore(float value, bool player2)
    {
        if (!player2)
        {
            m_P1Score += value;
            m_P1ScoreText.text = m_P1Score.ToString();
        }
        else
        {
            m_P2Score += value;
            m_P2ScoreText.text = m_P2Score.ToString();
        }
    }

    void Start()
    {
        m_P1Score = 0.0f;
        m_P2Score = 0.0f;
        // Five extra seconds on the clock: the display clamps to m_RoundTime, so with 180 it shows
        // 3:00 for the first five seconds before counting down.
        m_CurrentRoundTime = m_RoundTime + 5.0f;
    }

    public TileController GetTileNearPosition(Vector3 position, float maxAllowedThreshold)
    {
        // Distance is measured in the XZ plane only. The closest tile strictly under the threshold
        // wins, and null is returned when none qualifies, including tiles 1000 or more units away.
        float closestDistance = 1000.0f;
        TileController closestTile = null;
        foreach (TileController tile in m_TileControllers)
        {
            Vector3 ray = tile.transform.position - position;
            ray.y = 0;
            float thisDistance = ray.magnitude;
            if (thisDistance < maxAllowedThreshold && thisDistance < closestDistance)
            {
                closestTile = tile;
                closestDistance = thisDistance;
            }
        }
        return closestTile;
    }

    public void TriggerChain(BombScript whichBomb)
    {
        int bombsChained = 0;
        List<BombScript> affectedX = new List<BombScript>();
        List<BombScript> affectedZ = new List<BombScript>();

        Vector3 currentBombPos = whichBomb.transform.position;
        // Candidates are other bombs of the same player that have a placed tile; bombs without one
        // are skipped.
        foreach (BombScript bomb in m_BombScripts)
        {
            if (bomb == whichBomb)
            {
                // ignore myself
                continue;
            }

            if (bomb.m_PlacedTile == null)
            {
                // ignore the wild westers
                continue;
            }

            if (bomb.m_Player2 != whichBomb.m_Player2)
            {
                // can only trigger my own bombs
                continue;
            }
            Vector3 otherBombPos = bomb.transform.position;
            // Same column means x within 0.5. Such a bomb counts unless an obstacle in that column
            // lies strictly between the two bombs along z. The row test below uses a z tolerance
            // of 1.0, and its obstacle check looks for obstacles within 0.5 of this bomb's z and
            // strictly between the bombs along x. A bomb matching both tests is only treated as
            // being in the column.
            if (Mathf.Abs(otherBombPos.x - currentBombPos.x) < 0.5f)
            {
                bool obstacleInBetween = false;
                foreach (ObstacleScript obstacle in m_ObstacleScripts)
                {
                    Vector3 obstaclePos = obstacle.transform.position;
                    if(Mathf.Abs(obstaclePos.x - currentBombPos.x) < 0.5f)
                    {
                        if (currentBombPos.z > otherBombPos.z)
                        {
                            if (obstaclePos.z > otherBombPos.z && obstaclePos.z < currentBombPos.z)
                            {
                                obstacleInBetween = true;
                                continue;
                            }
                        }
                        else
                        {
                            if (obstaclePos.z < otherBombPos.z && obstaclePos.z > currentBombPos.z)
                            {
                                obstacleInBetween = true;
                                continue;
                            }
                        }    
                    }
                }
                if(!obstacleInBetween)
                    affectedX.Add(bomb);
            }
            else if (Mathf.Abs(otherBombPos.z - whichBomb.transform.position.z) < 1.0f)
            {
                bool obstacleInBetween = false;
                foreach (ObstacleScript obstacle in m_ObstacleScripts)
                {
                    Vector3 obstaclePos = obstacle.transform.position;
                    if (Mathf.Abs(obstaclePos.z - currentBombPos.z) < 0.5f)
                    {
                        if (currentBombPos.x > otherBombPos.x)
                        {
                            if (obstaclePos.x > otherBombPos.x && obstaclePos.x < currentBombPos.x)
                            {
                                obstacleInBetween = true;
                                continue;
                            }
                        }
                        else
                        {
                            if (obstaclePos.x < otherBombPos.x && obstaclePos.x > currentBombPos.x)
                            {
                                obstacleInBetween = true;
                                continue;
                            }
                        }
                    }
                }
                if (!obstacleInBetween)
                    affectedZ.Add(bomb);
            }
        }

        // affected on N/S axis, that is x axis
        foreach (BombScript otherBomb in affectedX)
        {
            // Tiles on the chained bomb's x line are flipped to the owner when they lie between
            // the two bombs along z, widened by 0.2 at each end. For example, with this bomb at z
            // 5 and the other at z 2, the range is (1.8, 5.2), so tiles at z 2, 3, 4 or 5 are
            // toggled.
            Vector3 otherBombPos = otherBomb.transform.position;
            foreach (TileController tileController in m_TileControllers)
            {
                Vector3 otherTilePos = tileController.transform.position;
                if(Mathf.Abs(otherTilePos.x - otherBombPos.x) < 0.5f)
                {
                    // on the same line
                    if (currentBombPos.z > otherBombPos.z)
                    {
                        if (otherTilePos.z > otherBombPos.z - 0.2f && otherTilePos.z < currentBombPos.z + 0.2f)
                        {
                            tileController.ToggleTileState(otherBomb.m_Player2);
                        }
                    }
                    else
                    {
                        if (otherTilePos.z > currentBombPos.z - 0.2f && otherTilePos.z < otherBombPos.z + 0.2f)
                        {
                            tileController.ToggleTileState(otherBomb.m_Player2);
                        }
                    }
                }
            }
            // The flagged bomb explodes in its own Update and then runs this search itself, so the
            // chain spreads one step at a time to further bombs.
            otherBomb.m_TriggerChain = true;
        }

        // affected on E/W axis, that is z axis
        foreach (BombScript otherBomb in affectedZ)
        {
            Vector3 otherBombPos = otherBomb.transform.position;
            foreach (TileController tileController in m_TileControllers)
            {
                Vector3 otherTilePos = tileController.transform.position;
                if (Mathf.Abs(otherTilePos.z - otherBombPos.z) < 0.5f)
                {
                    // on the same line
                    if (currentBombPos.x > otherBombPos.x)
                    {
                        if (otherTilePos.x > otherBombPos.x - 0.2f && otherTilePos.x < currentBombPos.x + 0.2f)
                        {
                            tileController.ToggleTileState(otherBomb.m_Player2);
                        }
                    }
                    else
                    {
                        if (otherTilePos.x > currentBombPos.x - 0.2f && otherTilePos.x < otherBombPos.x + 0.2f)
                        {
                            tileController.ToggleTileState(otherBomb.m_Player2);
                        }
                    }
                }
            }
            otherBomb.m_TriggerChain = true;
        }

        // Every call resets the owner's payout timer to 0.5 s, even when nothing was chained.
        bombsChained = affectedX.Count + affectedZ.Count;
        if (!whichBomb.m_Player2)
        {
            m_BombsChainedP1 += bombsChained;
            m_BombChainTimerP1 = 0.5f;
        }
        else
        {
            m_BombsChainedP2 += bombsChained;
            m_BombChainTimerP2 = 0.5f;
        }
    }
    
    void Update()
    {
        if (m_GameOver)
        {
            return;
        }

        m_CurrentRoundTime -= Time.deltaTime;
        // Clamped to the range 0 to m_RoundTime for display. The cast happens before dividing:
        // 125.7 becomes 125, which gives 2 minutes and 5 seconds, shown as 2:05 with the leading
        // zero.
        float safeRoundTime = Mathf.Max(0.0f, Mathf.Min(m_CurrentRoundTime, m_RoundTime));
        if (m_TimerText)
        {
            int minutes = (int)safeRoundTime / 60;
            int secondsModulo = (int)safeRoundTime % 60;
            string zeroSecondsModulo = secondsModulo < 10 ? "0" + secondsModulo.ToString("F0") : secondsModulo.ToString("F0");
            m_TimerText.text = minutes + ":" + zeroSecondsModulo;
        }

        // Once the clock passes zero, the panel is shown and m_GameOver stops all further updates,
        // so pending chain scores are not paid.
        if (m_CurrentRoundTime < 0.0f)
        {
            if (m_GameOverPanel)
            {
                m_GameOverPanel.SetActive(true);
            }
            m_GameOver = true;
        }
        else
        {
            if (m_BombsChainedP1 > 0)
            {
                m_BombChainTimerP1 -= Time.deltaTime;
                // Payout example: three bombs chained at the default 1000 per bomb adds 3000 once
                // the timer drops below zero, and then the count resets.
                if (m_BombChainTimerP1 < 0.0f)
                {
                    AddToScore(m_BombsChainedP1 * m_PerBombInChainScore, false);
                    m_BombsChainedP1 = 0;
                }
            }

            if (m_BombsChainedP2 > 0)
            {
                m_BombChainTimerP2 -= Time.deltaTime;
                if (m_BombChainTimerP2 < 0.0f)
                {
                    AddToScore(m_BombsChainedP2 * m_PerBombInChainScore, true);
                    m_BombsChainedP2 = 0;
                }
            }

            // Runs once per player when health reaches zero. Player 1 uses channel 1 and the
            // Death1 set, player 2 uses channel 2 and the Death2 set, and each is followed by that
            // player's death effect at the player's position.
            if (m_Player1.m_CurrentHealth <= 0 && !m_PlayerDeath1)
            {
                Audio_UnitData audioData = gameObject.GetComponent<Audio_UnitData>();
                if (audioData == null)
                {
                    return;
                }
                audioData.PlayAudio1(audioData.Death1);
                m_PlayerDeath1 = true;
                Instantiate(m_DeathVFX1, m_Player1.transform.position, m_Player1.transform.rotation);
            }
            if (m_Player2.m_CurrentHealth <= 0 && !m_PlayerDeath2)
            {
                Audio_UnitData audioData = gameObject.GetComponent<Audio_UnitData>();
                if (audioData == null)
                {
                    return;
                }
                audioData.PlayAudio2(audioData.Death2);
                m_PlayerDeath2 = true;
                Instantiate(m_DeathVFX2, m_Player2.transform.position, m_Player2.transform.rotation);
            }
        }
    }



    //////////////////////////////////////////////////////////////////////////
    // the following is used as a singleton
    //////////////////////////////////////////////////////////////////////////
    private static GameManager s_Instance;
    /// <summary>
    /// Outside play mode the scene is searched instead of using the cached reference. During play
    /// this returns whatever OnEnable stored, which is null before any GameManager has been
    /// enabled.
    /// </summary>
    public static GameManager Instance
    {
        get
        {
            // In the editor if we exit play mode s_Instance will not be null
            // when we enter play mode, so always make sure we call FindObjectOfType
            if (!Application.isPlaying)
            {
                return FindObjectOfType<GameManager>();
            }

            return s_Instance;
        }
    }

    /// <summary>
    /// Returns true if an instance has been created.
    /// </summary>
    public static bool HasInstance
    {
        get
        {
            if (!Application.isPlaying)
            {
                // We don't need to zero s_Instance here because if is it broken
                // we will be loading a different scene, when returning to this scene
                // s_Instance will be zero
                return FindObjectOfType<GameManager>() != null;
            }

            return s_Instance != null;
        }
    }

    /// <summary>
    /// Called when the object is enabled.
    /// </summary>
    protected virtual void OnEnable()
    {
        // The first enabled instance wins, also when it is enabled again; any later ones only log
        // an error.
        if (s_Instance == null || s_Instance == this)
        {
            s_Instance = this;
        }
        else
        {
            Debug.LogError("More than one instance of GameManager found!",this);
        }
    }
}
