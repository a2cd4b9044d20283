/*
 * Drives one bomb. It registers in the GameManager's bomb list while enabled, follows a cubic
 * Bezier arc when thrown, and otherwise explodes once its fuse runs out or a chain reaction flags
 * it. Exploding asks the GameManager to chain same-player bombs in line, flips the tile the bomb
 * sits on, adds score, and gives the owner back one bomb unless it was thrown.
 */
using System.Collections.Generic;
using UnityEngine;

public class BombScript : MonoBehaviour
{
    private Animator m_Animator;
    public bool m_Player2 = false;
    public float m_BombTimer = 3.0f;
    private float m_TimePlaced = 0.0f;

    //for jump and fall
    private Vector3 m_ControlP0, m_ControlP1, m_ControlP2, m_ControlP3;
    //end
    
	public PlayerController m_HeldByPlayer = null;
    public TileController m_PlacedTile = null;
    public bool m_Exploded = false;
    public bool m_TriggerChain = false;
    public bool m_Thrown = false;
    /// <summary>
    /// Set once Start has registered the bomb, so the enable and disable hooks only add or remove
    /// it after that first registration.
    /// </summary>
    bool m_Added = false;
    bool m_DoNotReturnBombCount = false;
    float m_StartThrowTime = 0.0f;
    TileController m_TargetTile = null;

    // Use this for initialization
    void Start()
    {
        m_Animator = GetComponent<Animator>();
        m_TimePlaced = Time.time;
        GameManager.Instance.m_BombScripts.Add(this);
        m_Added = true;
    }

    public void RestartTimer(float timeToExplode)
    {
        m_TimePlaced = Time.time;
        m_BombTimer = timeToExplode;
    }

    /// <summary>
    /// Adds the bomb back when it is enabled again after a disable; the first add is Start's.
    /// </summary>
    void OnEnable()
    {
        if (m_Added)
        {
            GameManager.Instance.m_BombScripts.Add(this);
        }
    }

    void OnDisable()
    {
        if (m_Added)
        {
            GameManager.Instance.m_BombScripts.Remove(this);
        }
    }
    
    void Update()
    {
        if (!m_Animator)
        {
            return;
        }
        
        if (m_Thrown)
        {
            // t is the number of seconds since the throw, used directly as the curve parameter, so
            // the arc from P0 to P3 takes one second.
            float t = Time.time - m_StartThrowTime;
            Vector3 currentBezierPos = Bezier.CubicBezier(m_ControlP0, m_ControlP1, m_ControlP2, m_ControlP3, t);
            transform.position = currentBezierPos;
            if (t > 1)
            {
                // arrived at target
                if (m_TargetTile)
                {
                    m_TargetTile.PlaceThisBomb(this);
                    m_HeldByPlayer = null;
                    m_Thrown = false;
                    return;
                }
            }
            // Without a target tile the bomb keeps following the cubic past its end point, which
            // extrapolates beyond P3, until two seconds have passed.
            if (t > 2)
            {
                // nothing to be found here, lets destroy it
                GameObject.Destroy(gameObject);
            }
        }
        else
        {
            // only allow to tick down and explode if we're not being held
            if (m_HeldByPlayer)
            {
                return;
            }
            // The fuse is measured from the absolute time the bomb was placed, so time spent held
            // still counts; RestartTimer resets it. m_Exploded, set below, keeps this block from
            // running a second time.
            if (!m_Exploded && (Time.time > m_TimePlaced + m_BombTimer || m_TriggerChain))
            {
                GameManager.Instance.TriggerChain(this);
                m_Animator.SetTrigger("BombExplode");
                if (m_PlacedTile)
                {
                    // inform the tile that we exploded
                    m_PlacedTile.ToggleTileState(m_Player2);
                    m_PlacedTile.m_PlacedBomb = null;
                    
                    GameManager.Instance.AddToScore(GameManager.Instance.m_OwnBombExplodeScore, m_Player2);
                }

                m_Exploded = true;
                ReturnBombCountToPlayer();
            }
        }
    }

    public void ReturnBombCountToPlayer()
    {
        // Both throw methods set this flag, so a thrown bomb never refunds its owner; otherwise
        // m_Player2 picks whose m_CurrentBombs goes up by one.
        if (m_DoNotReturnBombCount)
        {
            return;
        }
        
        if (!m_Player2)
        {
            GameManager.Instance.m_Player1.m_CurrentBombs++;
        }
        else
        {
            GameManager.Instance.m_Player2.m_CurrentBombs++;
        }
    }

    public void ThrowBomb(Vector3 throwStart, Vector3 throwControl, Vector3 fallControl, Vector3 fallEnd)
    {
        m_ControlP0 = throwStart;
        m_ControlP1 = throwControl;
        m_ControlP2 = fallControl;
        m_ControlP3 = fallEnd;
        m_StartThrowTime = Time.time;
        // With no target the bomb lands nowhere and is destroyed two seconds after the throw.
        m_TargetTile = null;
        m_Thrown = true;
        m_DoNotReturnBombCount = true;
    }

    public void ThrowBombWithDestination(Vector3 throwStart, Vector3 throwControl, Vector3 fallControl, Vector3 fallEnd, TileController targetTile)
    {
        m_ControlP0 = throwStart;
        m_ControlP1 = throwControl;
        m_ControlP2 = fallControl;
        m_ControlP3 = fallEnd;
        m_StartThrowTime = Time.time;
        // With a target, the bomb is placed on that tile once the one-second arc ends.
        m_TargetTile = targetTile;
        m_Thrown = true;
        m_DoNotReturnBombCount = true;
    }

    private void RemoveBomb()
    {
        GameObject.Destroy(gameObject);
    }
}
