/*
 * Builds a fixed scene entirely in code and hands back the pieces a caller needs to read state
 * after running frames. Build first resets the host, then makes the manager, a bomb prefab, the
 * tile grid with its obstacles, the two players and one bomb-count display per player. The private
 * helpers each create one object and return its component, and Build wires each result into a
 * manager field or a scene field.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the gameplay scene in code, as the scene file would lay it out in the editor: the game
/// manager, a 13 by 6 board, obstacles, the bomb prefab, two players and their bomb counts.
/// </summary>
public class GameplayScene
{
    public GameManager m_GameManager;
    public UI_BeatCount m_BeatCount1, m_BeatCount2;

    public static GameplayScene Build()
    {
        // Unloads anything left from an earlier build and restarts the clock and keys, so the
        // objects made below are the only ones in the scene and time starts at zero.
        Host.Reset();
        GameplayScene scene = new GameplayScene();

        GameObject managerObject = new GameObject("GameManager");
        GameManager manager = managerObject.AddComponent<GameManager>();
        scene.m_GameManager = manager;
        Audio_UnitData managerAudio = managerObject.AddComponent<Audio_UnitData>();
        managerAudio.Death1 = new[] { new AudioClip("Death1") };
        managerAudio.Death2 = new[] { new AudioClip("Death2") };
        managerObject.AddComponent<AudioSource>();
        managerObject.AddComponent<AudioSource>();
        manager.m_P1ScoreText = NewText("P1Score", "0");
        manager.m_P2ScoreText = NewText("P2Score", "0");
        manager.m_TimerText = NewText("Timer", "");
        manager.m_GameOverPanel = new GameObject("GameOverPanel");
        // Starts hidden, and the panel being active is what a reader of the scene takes as the
        // game being over.
        manager.m_GameOverPanel.SetActive(false);
        manager.m_Player1BombTexture = new Material("Player1Bomb");
        manager.m_Player2BombTexture = new Material("Player2Bomb");
        manager.m_Player1TileTexture = new Material("Player1Tile");
        manager.m_Player2TileTexture = new Material("Player2Tile");
        // Made as prefabs like the bomb below, so scripts on them get no messages until a copy is
        // instantiated.
        manager.m_DeathVFX1 = Host.NewPrefab("DeathVFX1");
        manager.m_DeathVFX2 = Host.NewPrefab("DeathVFX2");

        // The explosion clip ends about a second after BombExplode, and its event removes the bomb.
        GameObject bombPrefab = Host.NewPrefab("Bomb");
        bombPrefab.AddComponent<BombScript>();
        bombPrefab.AddComponent<Renderer>();
        // Triggering BombExplode on a copied bomb queues RemoveBomb to be sent 1.0 s later, which
        // at the host's fixed 1/60 s per frame is 60 frames.
        bombPrefab.AddComponent<Animator>().AddEvent("BombExplode", "RemoveBomb", 1.0f);

        Material neutralTile = new Material("NeutralTile");
        // Rows z = 0 to 5 and columns x = -6 to 6 give 6 × 13 = 78 tiles at whole-unit positions,
        // named such as "Tile -6,0".
        for (int z = 0; z <= 5; z++)
        {
            for (int x = -6; x <= 6; x++)
            {
                GameObject tile = new GameObject("Tile " + x + "," + z);
                tile.transform.position = new Vector3(x, 0, z);
                TileController tileController = tile.AddComponent<TileController>();
                tileController.m_BombPrefab = bombPrefab;
                // Exactly three obstacle tiles: (0, 2), (-3, 4) and (3, 1).
                tileController.m_ObstacleTile = (x == 0 && z == 2) || (x == -3 && z == 4) || (x == 3 && z == 1);
                // Every tile shares this one neutral material instance at the start.
                tile.AddComponent<Renderer>().material = neutralTile;
                if (tileController.m_ObstacleTile)
                {
                    GameObject obstacle = new GameObject("Obstacle");
                    // A separate top-level object half a unit above its tile, not a child of it.
                    obstacle.transform.position = new Vector3(x, 0.5f, z);
                    obstacle.AddComponent<ObstacleScript>();
                }
            }
        }

        // Player 1 starts at the left edge on row 2 and player 2 at the right edge on row 3;
        // neither start is an obstacle tile.
        manager.m_Player1 = NewPlayer("Player1", new Vector3(-6, 0, 2), false);
        manager.m_Player2 = NewPlayer("Player2", new Vector3(6, 0, 3), true);
        scene.m_BeatCount1 = NewBeatCount("BeatCount1", manager.m_Player1);
        scene.m_BeatCount2 = NewBeatCount("BeatCount2", manager.m_Player2);
        return scene;
    }

    /// <summary>
    /// Makes a player object with a child model that carries the Animator and a renderer whose
    /// material is named after the player, plus a hurt material, a health slider on its own object,
    /// pickup and throw clips and two audio sources.
    /// </summary>
    static PlayerController NewPlayer(string name, Vector3 position, bool player2)
    {
        GameObject playerObject = new GameObject(name);
        playerObject.transform.position = position;
        GameObject model = new GameObject(name + "Model");
        model.transform.parent = playerObject.transform;
        model.AddComponent<Animator>();
        model.AddComponent<Renderer>().material = new Material(name);

        PlayerController player = playerObject.AddComponent<PlayerController>();
        player.m_Player2 = player2;
        player.m_HurtMaterial = new Material("Hurt");
        player.m_HealthSlider = new GameObject(name + "Health").AddComponent<Slider>();

        Audio_UnitData audio = playerObject.AddComponent<Audio_UnitData>();
        audio.Pickup = new[] { new AudioClip("Pickup") };
        audio.Throw = new[] { new AudioClip("Throw") };
        playerObject.AddComponent<AudioSource>();
        playerObject.AddComponent<AudioSource>();
        return player;
    }

    /// <summary>
    /// The count and the text it writes to live on the same object.
    /// </summary>
    static UI_BeatCount NewBeatCount(string name, PlayerController player)
    {
        GameObject beatObject = new GameObject(name);
        UI_BeatCount beatCount = beatObject.AddComponent<UI_BeatCount>();
        beatCount.m_Player = player;
        beatCount.m_BeatDisplayText = beatObject.AddComponent<TextMeshProUGUI>();
        return beatCount;
    }

    /// <summary>
    /// Each text gets its own top-level object and starts with the given string.
    /// </summary>
    static TextMeshProUGUI NewText(string name, string text)
    {
        TextMeshProUGUI textMesh = new GameObject(name).AddComponent<TextMeshProUGUI>();
        textMesh.text = text;
        return textMesh;
    }
}
