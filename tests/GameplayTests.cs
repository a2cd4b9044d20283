/*
 * Drives the built gameplay scene with held keys, taking 60 frames as one second, and checks the
 * round clock, eased movement inside the board borders, bomb counts, fuses, chain explosions,
 * pickups and throws, and damage from standing on rival tiles. Player 1 acts with Space, D and A
 * from tile (-6, 2); player 2 acts with Keypad1 and UpArrow from (6, 3). Tests read state through
 * the GameManager's fields and through tiles found by position.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test runs the scene that the start builds, frame by frame, from held keys.
/// </summary>
public class GameplayTests
{
    /// <summary>
    /// xUnit makes a new instance of the test class for each test, so each test gets a scene of its
    /// own.
    /// </summary>
    readonly GameplayScene m_Scene = GameplayScene.Build();
    GameManager Manager => m_Scene.m_GameManager;
    PlayerController Player1 => Manager.m_Player1;
    PlayerController Player2 => Manager.m_Player2;

    /// <summary>
    /// Finds the tile within half a unit of the whole-number grid point (x, 0, z).
    /// </summary>
    TileController Tile(int x, int z)
    {
        return Manager.GetTileNearPosition(new Vector3(x, 0, z), 0.5f);
    }

    [Fact]
    public void RoundClockCountsDownThenOnlyMovementGoesOn()
    {
        // After 290 frames the clock still reads the full 61 s, and two seconds later it reads
        // 0:59, so counting begins some seconds after the start.
        Manager.m_RoundTime = 61;
        Play.Frames(290);
        Assert.Equal("1:01", Manager.m_TimerText.text);
        Play.Frames(120);
        Assert.Equal("0:59", Manager.m_TimerText.text);
        Assert.False(Manager.m_GameOverPanel.activeSelf);

        // A further minute runs the clock out to 0:00 and shows the game-over panel.
        Play.Frames(60 * 60);
        Assert.Equal("0:00", Manager.m_TimerText.text);
        Assert.True(Manager.m_GameOverPanel.activeSelf);
        // After the round ends, a Space press places no bomb, yet D still moves player 1 off x =
        // -6.
        Play.Frames(1, KeyCode.Space);
        Play.Frames(30, KeyCode.D);
        Assert.Empty(Manager.m_BombScripts);
        Assert.True(Player1.transform.position.x > -6);
    }

    [Fact]
    public void MovementEasesAndStopsAtTheBorders()
    {
        Animator animator1 = Player1.GetComponentInChildren<Animator>();
        Play.Frames(30, KeyCode.D);
        // Eased from rest: a quarter unit in half a second, where full speed would go half a unit.
        Assert.InRange(Player1.transform.position.x, -5.8f, -5.7f);
        Assert.True(animator1.GetBool("IsMoving"));
        Assert.False(animator1.GetBool("IsWalkingLeft"));

        // Two seconds of A clamp player 1 at the left border and set the walking-left flag; one
        // frame with no keys clears IsMoving.
        Play.Frames(120, KeyCode.A);
        Assert.Equal(-6, Player1.transform.position.x);
        Assert.True(animator1.GetBool("IsWalkingLeft"));
        Play.Frames(1);
        Assert.False(animator1.GetBool("IsMoving"));

        // Five seconds of UpArrow carry player 2 from z = 3 to the top border at z = 5, with x
        // kept at 6.
        Play.Frames(300, KeyCode.UpArrow);
        Assert.Equal(new Vector3(6, 0, 5), Player2.transform.position);
    }

    [Fact]
    public void PlacingABombTakesOneFromTheCount()
    {
        // Each bomb takes its owner's material, and each count falls from 3 to 2.
        Play.Frames(1, KeyCode.Space, KeyCode.Keypad1);
        GameObject bomb1 = Tile(-6, 2).m_PlacedBomb;
        Assert.Same(Manager.m_Player1BombTexture, bomb1.GetComponent<Renderer>().material);
        Assert.Same(Manager.m_Player2BombTexture, Tile(6, 3).m_PlacedBomb.GetComponent<Renderer>().material);
        Assert.Equal("2", m_Scene.m_BeatCount1.m_BeatDisplayText.text);
        Assert.Equal("2", m_Scene.m_BeatCount2.m_BeatDisplayText.text);

        // With no bombs left, a press on an empty tile places nothing.
        Player1.m_CurrentBombs = 0;
        // Fifty frames of D move player 1 onto x = -5, an empty tile.
        Play.Frames(50, KeyCode.D);
        Play.Frames(1, KeyCode.Space);
        Assert.True(Tile(-5, 2).m_PlacedBomb == null);
        Assert.Equal(2, Manager.m_BombScripts.Count);
        Assert.Equal("0", m_Scene.m_BeatCount1.m_BeatDisplayText.text);
    }

    [Fact]
    public void ABombExplodesAfterItsFuse()
    {
        Play.Frames(1, KeyCode.Space);
        GameObject bomb = Tile(-6, 2).m_PlacedBomb;
        // The fuse ends between 179 and 184 frames after placing: the tile is neutral (state 0)
        // before that and player 1's (state 1) after.
        Play.Frames(178);
        Assert.Equal(0, Tile(-6, 2).m_TileState);

        Play.Frames(5);
        Assert.Equal(1, Tile(-6, 2).m_TileState);
        Assert.Same(Manager.m_Player1TileTexture, Tile(-6, 2).GetComponent<Renderer>().material);
        // One explosion pays 100 and returns the bomb to the count, while the bomb object stays
        // until its clip ends.
        Assert.Equal("100", Manager.m_P1ScoreText.text);
        Assert.Equal("3", m_Scene.m_BeatCount1.m_BeatDisplayText.text);
        Assert.True(bomb);

        // The explosion clip's event removes it.
        Play.Frames(61);
        Assert.True(bomb == null);
        Assert.Empty(Manager.m_BombScripts);
    }

    [Fact]
    public void AChainSetsOffTheOwnersBombsInLineUnlessAnObstacleStandsBetween()
    {
        Play.Frames(1);
        // The obstacle at (0, 2) is turned off and on again, and still stands in the way.
        GameObject obstacle = Manager.m_ObstacleScripts.Single(o => o.transform.position.x == 0).gameObject;
        obstacle.SetActive(false);
        obstacle.SetActive(true);
        Tile(-6, 0).PlaceBomb(Player1);
        Tile(-1, 2).PlaceBomb(Player1);
        // The last three bombs are placed 60 frames after the first two, so within the next 125
        // frames only the first two reach their fuse; row 0's tiles x = -6 to -3 can only be
        // claimed through the chain.
        Play.Frames(60);
        Tile(-3, 0).PlaceBomb(Player1);
        Tile(-2, 0).PlaceBomb(Player2);
        Tile(1, 2).PlaceBomb(Player1);
        Play.Frames(125);

        // Row 0: the later bomb went off with the first and the tiles between are claimed; the
        // rival's bomb in the same row is left alone.
        Assert.All(Enumerable.Range(-6, 4), x => Assert.Equal(1, Tile(x, 0).m_TileState));
        Assert.False(Tile(-2, 0).m_PlacedBomb.GetComponent<BombScript>().m_Exploded);
        // Row 2: the obstacle at x = 0 stops the chain.
        Assert.Equal(0, Tile(0, 2).m_TileState);
        // Neither the obstacle's tile nor the tile of the bomb at x = 1 is claimed.
        Assert.Equal(0, Tile(1, 2).m_TileState);

        // Paid once the chain has been quiet for 0.5 s. Each of the two bombs counts the other,
        // as an exploded bomb stays registered until its clip ends.
        Assert.Equal("300", Manager.m_P1ScoreText.text);
        // Half a second brings the chain payment of 2000.
        Play.Frames(30);
        Assert.Equal("2300", Manager.m_P1ScoreText.text);
    }

    [Fact]
    public void APickedUpBombThrownOntoATileExplodesThereASecondLater()
    {
        // Space is released for a frame between presses: the first press places the bomb, the
        // second picks it up and the third throws it.
        Play.Frames(1, KeyCode.Space);
        Play.Frames(1);
        GameObject bomb = Tile(-6, 2).m_PlacedBomb;
        Assert.Equal("[sound] Player1: Pickup", Play.Output(() => Play.Frames(1, KeyCode.Space)).Trim());
        Assert.True(Tile(-6, 2).m_PlacedBomb == null);
        Assert.Equal(new Vector3(-6, 0.5f, 2), bomb.transform.position);
        Assert.Equal(3, Player1.m_CurrentBombs);

        Play.Frames(1);
        Assert.Equal("[sound] Player1: Throw", Play.Output(() => Play.Frames(1, KeyCode.Space)).Trim());
        // Sixty-two frames later the thrown bomb lies on (-6, 5), three tiles ahead in +z, half a
        // unit above it.
        Play.Frames(62);
        Assert.Same(bomb, Tile(-6, 5).m_PlacedBomb);
        Assert.Equal(new Vector3(-6, 0.5f, 5), bomb.transform.position);
        // It goes off between 55 and 65 frames after landing, and the count stays at 3.
        Play.Frames(55);
        Assert.Equal(0, Tile(-6, 5).m_TileState);
        Play.Frames(10);
        Assert.Equal(1, Tile(-6, 5).m_TileState);
        Assert.Equal(3, Player1.m_CurrentBombs);
    }

    [Fact]
    public void AThrownBombKnocksOutTheBombOnItsTile()
    {
        Play.Frames(1, KeyCode.Space);
        Play.Frames(1);
        Play.Frames(1, KeyCode.Space);
        // Player 2's bomb sits on the tile where the throw from (-6, 2) lands.
        Tile(-6, 5).PlaceBomb(Player2);
        GameObject rivalBomb = Tile(-6, 5).m_PlacedBomb;
        Play.Frames(1);
        Play.Frames(1, KeyCode.Space);
        // After the landing the rival bomb is destroyed, the tile holds no bomb, and player 2's
        // count reads 4.
        Play.Frames(63);
        Assert.True(rivalBomb == null);
        Assert.True(Tile(-6, 5).m_PlacedBomb == null);
        Assert.Equal(4, Player2.m_CurrentBombs);
    }

    [Fact]
    public void ARivalsBombThrownOffTheBoardScoresAndIsDestroyed()
    {
        // Player 1 is put on player 2's tile at (6, 3), and D is held toward the right border.
        Player1.transform.position = new Vector3(6, 0, 3);
        Play.Frames(1, KeyCode.Keypad1, KeyCode.D);
        GameObject bomb = Tile(6, 3).m_PlacedBomb;
        // Picking up the rival's bomb gives player 2 that bomb back; the throw then pays player 1
        // 50.
        Play.Frames(1, KeyCode.Space);
        Assert.Equal(3, Player2.m_CurrentBombs);
        Play.Frames(1);
        Play.Frames(1, KeyCode.Space);
        Assert.Equal("50", Manager.m_P1ScoreText.text);

        // The bomb thrown off the board is destroyed between 101 and 125 frames after the throw.
        Play.Frames(100);
        Assert.True(bomb);
        Play.Frames(25);
        Assert.True(bomb == null);
    }

    [Fact]
    public void StandingOnRivalTilesHurtsUntilDeath()
    {
        Play.Frames(1);
        // Both tiles take player 2's colour: a rival tile under player 1 and an own tile under
        // player 2.
        Tile(-6, 2).ToggleTileState(true);
        Tile(6, 3).ToggleTileState(true);
        Renderer model = Player1.GetComponentInChildren<Renderer>();
        Material original = model.material;
        // One frame of damage at 10 health a second out of 100 gives 1 - 10/60/100 ≈ 0.99833; the
        // hurt material shows for that frame only.
        Play.Frames(1);
        Assert.Same(Player1.m_HurtMaterial, model.material);
        Assert.Equal(1 - 10.0f / 60 / 100, Player1.m_HealthSlider.value, 0.0001f);
        Play.Frames(1);
        Assert.Same(original, model.material);

        // At that rate health runs out after 600 frames, so 700 frames reach the death, with one
        // death sound and one death effect.
        string output = Play.Output(() => Play.Frames(700));
        Assert.False(Player1.gameObject.activeSelf);
        Assert.True(Manager.m_GameOverPanel.activeSelf);
        Assert.True(Player1.m_HealthSlider.value <= 0);
        Assert.Equal("[sound] GameManager: Death1", output.Trim());
        Assert.Single(Host.Objects, go => go.name == "DeathVFX1(Clone)");
        // Player 2 stands on its own colour and is not hurt.
        Assert.Equal(1, Player2.m_HealthSlider.value);
    }
}
