/*
 * Holds one floor tile's state, which is 0 until toggled, then 1 for player one or 2 for player
 * two, and at most one bomb in m_PlacedBomb. The tile adds itself to GameManager's tile list,
 * which the players scan to find their nearest tile. PlaceBomb spawns a new bomb tinted for its
 * owner, PlaceThisBomb attaches an existing bomb, and ToggleTileState sets the colour and the
 * state that players take damage from.
 */
using System.Collections.Generic;
using UnityEngine;

public class TileController : MonoBehaviour
{
    public int m_TileState = 0;
    public GameObject m_BombPrefab;
    public GameObject m_PlacedBomb;

    public bool m_ObstacleTile = false;

    /// <summary>
    /// Stops OnDisable from removing a tile that never registered, and lets OnEnable add it back.
    /// </summary>
    bool m_WasAdded = false;
    // Start is called before the first frame update
    void Start()
    {
        // Start runs after the first OnEnable, so the flag keeps that first enable from adding the
        // tile twice. Later re-enables add it back.
        GameManager.Instance.m_TileControllers.Add(this);
        m_WasAdded = true;
    }

    void OnEnable()
    {
        if (m_WasAdded)
        {
            GameManager.Instance.m_TileControllers.Add(this);
        }
    }

    void OnDisable()
    {
        if (m_WasAdded)
        {
            GameManager.Instance.m_TileControllers.Remove(this);
        }
    }

    /// <summary>
    /// If a bomb is already here, the existing bomb has its count returned and is destroyed, and
    /// the passed bomb is left untouched and unattached.
    /// </summary>
    public void PlaceThisBomb(BombScript bomb)
    {
        if (m_PlacedBomb != null)
        {
            m_PlacedBomb.GetComponent<BombScript>().ReturnBombCountToPlayer();
            Destroy(m_PlacedBomb);

            return;
        }

        // Attach it to tile
        m_PlacedBomb = bomb.gameObject;
        // Positioned 0.5 above the tile and parented to it, matching how PlaceBomb spawns bombs.
        m_PlacedBomb.transform.position = gameObject.transform.position + new Vector3(0, 0.5f, 0);
        m_PlacedBomb.transform.parent = gameObject.transform;
        bomb.m_PlacedTile = this;

        bomb.RestartTimer(1.0f);
    }

    public void PlaceBomb(PlayerController whichPlayer)
    {
        if (m_PlacedBomb != null)
        {
            return;
        }

        // Spawned as a child of the tile, then lifted 0.5 above its centre.
        m_PlacedBomb = Instantiate(m_BombPrefab, transform);
        m_PlacedBomb.transform.position = gameObject.transform.position + new Vector3(0, 0.5f, 0);

        Renderer[] rendererCache = m_PlacedBomb.GetComponentsInChildren<Renderer>(true);
        foreach (Renderer r in rendererCache)
        {
            if (!whichPlayer.m_Player2)
            {
                r.material = GameManager.Instance.m_Player1BombTexture;
            }
            else
            {
                r.material = GameManager.Instance.m_Player2BombTexture;
            }
        }

        BombScript bomb = m_PlacedBomb.GetComponent<BombScript>();
        bomb.m_PlacedTile = this;

        // The owner flag is copied onto the bomb, where PlayerController later compares it to
        // award points for throwing.
        bomb.m_Player2 = whichPlayer.m_Player2;
    }

    public void ToggleTileState(bool player2)
    {
        if (!player2)
        {
            // The material and the state are set together, so the colour always matches the value
            // that UpdateDamage reads.
            GetComponent<Renderer>().material = GameManager.Instance.m_Player1TileTexture;
            m_TileState = 1;
        }
        else
        {
            GetComponent<Renderer>().material = GameManager.Instance.m_Player2TileTexture;
            m_TileState = 2;
        }
    }
}
