/*
 * Drives one of two keyboard players each frame: WASD and Space for player one, the arrow keys and
 * Keypad1 for player two. Update runs UpdatePosition, UpdateClosestTile, UpdatePlacePickThrowBomb
 * and UpdateDamage in that order, so bomb actions and damage use the tile found earlier in the
 * same frame. Movement is smoothed toward the input direction and clamped to a rectangular region.
 * Each player places, picks up or throws bombs on the nearest tile, and loses health while
 * standing on a tile marked with the other player's state. The tile list, the game-over flag and
 * the game-over panel all come from the GameManager singleton, and once game over is set only
 * movement still runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerController : MonoBehaviour
{
    /// <summary>
    /// Selects the key set, which tile state is harmful (2 for player one, 1 for player two), and
    /// is compared with a thrown bomb's own flag to award points.
    /// </summary>
    public bool m_Player2 = false;
    /// <summary>
    /// Rebuilt from the keys on every UpdatePosition as a sum of unit axis vectors, so W and D
    /// together give (1,0,1) before it is normalized.
    /// </summary>
    public Vector3 m_DesiredVelocity = Vector3.zero;

    public float m_PlayerSpeed = 1.0f;
    /// <summary>
    /// Scales the Lerp factor: at 60 fps with 3, the velocity closes 5% of the remaining gap to the
    /// target each frame.
    /// </summary>
    public float m_PlayerAcceleration = 3.0f;

    [Header("Player Bombs")]
    public int m_MaxBombs = 3;
    /// <summary>
    /// Start resets this to m_MaxBombs, and each placement subtracts one. Placement is refused at
    /// zero or below, but picking up a bomb still works.
    /// </summary>
    public int m_CurrentBombs = 3;

    [Header("Player Health")]
    public float m_MaxHealth = 100;
    /// <summary>
    /// Start overwrites this with m_MaxHealth. With 10 damage per second, 100 health lasts 10
    /// seconds of standing on enemy tiles.
    /// </summary>
    public float m_CurrentHealth = 100;
    public float m_DamagePerSecond = 10;
    public Material m_HurtMaterial;
    /// <summary>
    /// Parallel to m_RendererCache: index i holds the material that renderer i had at Start.
    /// </summary>
    Material[] m_OriginalMaterials;
    public Slider m_HealthSlider;

    [Header("Gameplay Region Borders")]
    public float m_LowestZ = 0;
    public float m_HighestZ = 5;
    public float m_LowestX = -6;
    public float m_HighestX = 6;
    public float m_LowestY = 0;

    /// <summary>
    /// Recomputed every frame, and null when no tile lies within about 31.6 units, so bomb actions
    /// and damage are both skipped.
    /// </summary>
    TileController m_ClosestTile = null;
    Renderer[] m_RendererCache = null;
    /// <summary>
    /// While the player is on an enemy tile this flips every frame, so the hurt and original
    /// materials alternate frame by frame.
    /// </summary>
    bool m_FlashingDamage = false;
    /// <summary>
    /// Always a single axis vector: keys are read in a fixed order and the last pressed one wins,
    /// so A and D together leave it as right.
    /// </summary>
    Vector3 m_LastDirection = Vector3.forward;
    /// <summary>
    /// An axis is zeroed when the position is clamped at a border while moving outward.
    /// </summary>
    public Vector3 m_ActualVelocity;

    Animator m_Animator;
    /// <summary>
    /// Non-null means the player is carrying a bomb, so the next action press throws instead of
    /// placing. The bomb is parented to this transform while held.
    /// </summary>
    public GameObject m_PickedBomb;

    // Start is called before the first frame update
    void Start()
    {
        // UpdatePosition uses the animator without a null check, so a child Animator must exist.
        m_Animator = GetComponentInChildren<Animator>();
        m_CurrentHealth = m_MaxHealth;

        if (m_HealthSlider)
        {
            m_HealthSlider.value = m_CurrentHealth / m_MaxHealth;
        }

        // Passing true also collects renderers on inactive children, so they flash too.
        m_RendererCache = GetComponentsInChildren<Renderer>(true);
        // Each renderer's original material is kept, and each gets its own back after a flash.
        m_OriginalMaterials = new Material[m_RendererCache.Length];
        for (int i = 0; i < m_RendererCache.Length; i++)
            m_OriginalMaterials[i] = m_RendererCache[i].material;

        // Both counters start full even if different values were set in the inspector.
        m_CurrentBombs = m_MaxBombs;
    }

    // Update is called once per frame
    void Update()
    {
        // After game over, only movement still runs, and only for a player that is still active.
        // Tile, bomb and damage logic stop.
        if (GameManager.Instance.m_GameOver)
        {
            // Allow player movement
            UpdatePosition();

            return;
        }

        // This check comes before this frame's damage, so death is noticed one frame after health
        // drops to zero. Deactivating the object then stops its Update.
        if (m_CurrentHealth <= 0)
        {
            gameObject.SetActive(false);
            if (GameManager.Instance.m_GameOverPanel)
            {
                GameManager.Instance.m_GameOverPanel.SetActive(true);
            }
            GameManager.Instance.m_GameOver = true;
        }

        else
        {
            // Order matters: the closest tile must be refreshed before bomb handling and damage
            // read it.
            UpdatePosition();
            UpdateClosestTile();
            UpdatePlacePickThrowBomb();
            UpdateDamage();
        }
    }

    /// <summary>
    /// Lowers health by a per-second rate while the nearest tile has the other player's state. It
    /// also blinks the hurt material and mirrors health into the slider.
    /// </summary>
    void UpdateDamage()
    {
        if (m_ClosestTile == null)
        {
            return;
        }

        bool damagingTile = false;
        // State 2 hurts player one and state 1 hurts player two. The default state 0 hurts nobody.
        if (!m_Player2 && m_ClosestTile.m_TileState == 2)
        {
            damagingTile = true;
        }
        else if (m_Player2 && m_ClosestTile.m_TileState == 1)
        {
            damagingTile = true;
        }

        // Check if standing on other player tile
        if (damagingTile)
        {
            // Scaling by deltaTime keeps damage frame-rate independent: at 0.02 s per frame and a
            // rate of 10, each frame removes 0.2 health.
            m_CurrentHealth -= Time.deltaTime * m_DamagePerSecond;

            if (!m_FlashingDamage)
            {
                foreach (Renderer r in m_RendererCache)
                    r.material = m_HurtMaterial;
                m_FlashingDamage = true;
            }
            else
            {
                for (int i = 0; i < m_RendererCache.Length; i++)
                    m_RendererCache[i].material = m_OriginalMaterials[i];
                m_FlashingDamage = false;

            }
        }
        else
        {
            // Stepping off mid-flash restores the original materials, so the player never stays
            // stuck in the hurt look.
            if (m_FlashingDamage)
            {
                for (int i = 0; i < m_RendererCache.Length; i++)
                    m_RendererCache[i].material = m_OriginalMaterials[i];
                m_FlashingDamage = false;
            }
        }

        if (m_HealthSlider)
        {
            // Health can drop below zero within a frame, so the ratio can dip slightly negative:
            // 75 of 100 shows 0.75.
            m_HealthSlider.value = m_CurrentHealth / m_MaxHealth;
        }
    }

    /// <summary>
    /// Linear scan over every registered tile, comparing squared distances so no square root is
    /// needed. On ties the first tile found wins, and an empty list gives null.
    /// </summary>
    void UpdateClosestTile()
    {
        Vector3 playerPos = gameObject.transform.position;

        // Starting at 1000 ignores tiles farther than about 31.6 units, since that is sqrt(1000).
        float bestSqrMagnitude = 1000.0f;
        TileController bestTile = null;
        foreach (TileController t in GameManager.Instance.m_TileControllers)
        {
            Vector3 displacement = playerPos - t.gameObject.transform.position;

            // Select displacement whose magnitude is smallest so far
            if (displacement.sqrMagnitude < bestSqrMagnitude)
            {
                bestTile = t;
                bestSqrMagnitude = displacement.sqrMagnitude;
            }
        }

        m_ClosestTile = bestTile;
    }

    /// <summary>
    /// One key press either throws the carried bomb, picks up the tile's bomb, or places a new one,
    /// in that priority.
    /// </summary>
    void UpdatePlacePickThrowBomb()
    {
        if (m_ClosestTile == null)
        {
            return;
        }

        if (m_PickedBomb)
        {
            // If player is carrying a bomb, throw it
            if (((!m_Player2 && Input.GetKeyDown(KeyCode.Space)) ||
               (m_Player2 && Input.GetKeyDown(KeyCode.Keypad1))))
            {
                // Throw towards the direction of last move location
                Vector3 offsetPos = transform.position + m_LastDirection * 3;
                // The target is flattened to ground height before the tile lookup. For example, a
                // player at (2,1,1) facing right aims at (5,0,1).
                offsetPos.y = 0;
                // A tile near the point three units ahead decides which throw call is used.
                TileController tileInWay = GameManager.Instance.GetTileNearPosition(offsetPos, 0.8f);
                
                // If there is a tile facing you
                if (tileInWay)
                {
                    BombScript bomb = m_PickedBomb.GetComponentInChildren<BombScript>();

                    if (bomb)
                    {
                        // Move it to bomb direction
                        bomb.ThrowBombWithDestination(
                            m_PickedBomb.transform.position,
                            m_PickedBomb.transform.position + new Vector3(0, 3, 0) + m_LastDirection,
                            tileInWay.transform.position + new Vector3(0, 3, 0) - m_LastDirection,
                            tileInWay.transform.position + new Vector3(0, 0.5f, 0),
                            tileInWay
                            );

                        // Cleared only when a BombScript was found, otherwise the bomb stays
                        // carried.
                        m_PickedBomb = null;
                    }
                }
                else
                {
                    BombScript bomb = m_PickedBomb.GetComponent<BombScript>();

                    if (bomb)
                    {
                        bomb.ThrowBomb(
                            m_PickedBomb.transform.position,
                            m_PickedBomb.transform.position + new Vector3(0, 3, 0) + m_LastDirection,
                            offsetPos + new Vector3(0, 3, 0) - m_LastDirection,
                            offsetPos + new Vector3(0, 0.5f, 0)
                            );

                        // Points are only given in this branch, when no tile was found, and only
                        // if the bomb belongs to the other player.
                        if (bomb.m_Player2 != m_Player2)
                        {
                            // Give points for hitting enemy bomb
                            GameManager.Instance.AddToScore(GameManager.Instance.m_ThrowingEnemyBombScore, m_Player2);
                        }

                        m_PickedBomb = null;
                    }
                }
                // End of animation state
                m_Animator.SetBool("IsCarryingBomb", false);
                
                // Play throw sound
                Audio_UnitData audioData = gameObject.GetComponentInChildren<Audio_UnitData>();
                if (audioData == null)
                {
                    // Nothing follows in this branch, so returning early only skips the sound.
                    return;
                }
                audioData.PlayAudio2(audioData.Throw);
            }
        }
        else
        {
            // If player has no bomb, pick up the tile's bomb or place a new one
            if ((!m_Player2 && Input.GetKeyDown(KeyCode.Space)) ||
                (m_Player2 && Input.GetKeyDown(KeyCode.Keypad1)))
            {
                // A bomb on the tile is picked up before placement is considered, and this does
                // not need any bombs left.
                if (m_ClosestTile.m_PlacedBomb)
                {
                    // Pick up other bomb
                    m_Animator.SetBool("IsCarryingBomb", true);

                    // Play pickup sound
                    Audio_UnitData audioData = gameObject.GetComponentInChildren<Audio_UnitData>();
                    if (audioData != null)
                    {
                        audioData.PlayAudio2(audioData.Pickup);
                    }

                    m_PickedBomb = m_ClosestTile.m_PlacedBomb;
                    // Clearing the tile's link lets the tile accept another bomb.
                    m_ClosestTile.m_PlacedBomb = null;

                    // Move picked up bomb to the right location
                    BombScript bomb = m_PickedBomb.GetComponent<BombScript>();
                    bomb.m_PlacedTile = null;
                    bomb.m_HeldByPlayer = this;
                    bomb.ReturnBombCountToPlayer();
                    // Placed 0.5 above the player and parented so it follows the player's
                    // movement.
                    m_PickedBomb.transform.position = transform.position + new Vector3(0, 0.5f, 0);
                    m_PickedBomb.transform.parent = transform;
                }

                else if (m_CurrentBombs <= 0)
                {
                    // With no bombs left and nothing on the tile, the press does nothing.
                    return;
                }

                // If no bomb on tile -> Place bomb
                else if (!m_Player2)
                {
                    if (Input.GetKeyDown(KeyCode.Space))
                    {
                        // The tile is known to be empty here, so PlaceBomb will not return early
                        // and the decrement below matches a real spawn.
                        m_ClosestTile.PlaceBomb(this);
                        m_CurrentBombs--;
                        m_Animator.SetTrigger("DropBomb");
                    }
                }
                else
                {
                    if (Input.GetKeyDown(KeyCode.Keypad1))
                    {
                        m_ClosestTile.PlaceBomb(this);
                        m_CurrentBombs--;
                        m_Animator.SetTrigger("DropBomb");
                    }
                }
            }
        }
    }

    /// <summary>
    /// Builds a direction from the held keys, eases the actual velocity toward it, moves the
    /// transform, and clamps the result to the region borders.
    /// </summary>
    void UpdatePosition()
    {
        m_DesiredVelocity = Vector3.zero;

        // Add displacement along axes if any keys are pressed
        if (!m_Player2)
        {
            // Opposite keys cancel in m_DesiredVelocity, giving zero, yet m_LastDirection keeps
            // the later key in the W, A, S, D order.
            if (Input.GetKey(KeyCode.W))
            {
                m_DesiredVelocity += Vector3.forward;
                m_LastDirection = Vector3.forward;
            }
            if (Input.GetKey(KeyCode.A))
            {
                m_DesiredVelocity += Vector3.left;
                m_LastDirection = Vector3.left;

                // Only A sets this true and only D sets it false, so vertical-only movement keeps
                // the last horizontal facing.
                m_Animator.SetBool("IsWalkingLeft", true);
            }
            if (Input.GetKey(KeyCode.S))
            {
                m_DesiredVelocity += Vector3.back;
                m_LastDirection = Vector3.back;

            }
            if (Input.GetKey(KeyCode.D))
            {
                m_DesiredVelocity += Vector3.right;
                m_LastDirection = Vector3.right;
                m_Animator.SetBool("IsWalkingLeft", false);
            }
        }
        else
        {
            if (Input.GetKey(KeyCode.UpArrow))
            {
                m_DesiredVelocity += Vector3.forward;
                m_LastDirection = Vector3.forward;

            }
            if (Input.GetKey(KeyCode.LeftArrow))
            {
                m_DesiredVelocity += Vector3.left;
                m_LastDirection = Vector3.left;

                m_Animator.SetBool("IsWalkingLeft", true);
            }
            if (Input.GetKey(KeyCode.DownArrow))
            {
                m_DesiredVelocity += Vector3.back;
                m_LastDirection = Vector3.back;

            }
            if (Input.GetKey(KeyCode.RightArrow))
            {
                m_DesiredVelocity += Vector3.right;
                m_LastDirection = Vector3.right;

                m_Animator.SetBool("IsWalkingLeft", false);
            }
        }

        // Driven by the raw input rather than m_ActualVelocity, so the walk animation stops at
        // once while the body still slides to rest.
        if (m_DesiredVelocity != Vector3.zero)
        {
            m_Animator.SetBool("IsMoving", true);
        }
        else
        {
            m_Animator.SetBool("IsMoving", false);
        }

        // Compute velocity
        m_ActualVelocity = Vector3.Lerp(m_ActualVelocity, m_DesiredVelocity.normalized, Time.deltaTime * m_PlayerAcceleration);

        // Move player
        Vector3 position = gameObject.transform.position;
        // At speed 1 and full velocity, a 0.016 s frame moves 0.016 units.
        position += m_ActualVelocity * m_PlayerSpeed * Time.deltaTime;

        // Only the outward velocity component is zeroed, so moving back away from a border keeps
        // its built-up speed.
        if (position.z < m_LowestZ)
        {
            position.z = m_LowestZ;
            if (m_ActualVelocity.z < 0)
            {
                m_ActualVelocity.z = 0;
            }
        }
        if (position.z > m_HighestZ)
        {
            position.z = m_HighestZ;
            if (m_ActualVelocity.z > 0)
            {
                m_ActualVelocity.z = 0;
            }
        }
        if (position.x < m_LowestX)
        {
            position.x = m_LowestX;
            if (m_ActualVelocity.x < 0)
            {
                m_ActualVelocity.x = 0;
            }
        }
        if (position.x > m_HighestX)
        {
            position.x = m_HighestX;
            if (m_ActualVelocity.x > 0)
            {
                m_ActualVelocity.x = 0;
            }
        }

        // The transform is written directly, so no physics or collision takes part in the
        // movement.
        gameObject.transform.position = position;
    }
}
