using UnityEngine;

public class AI_SeekingScript : MonoBehaviour
{
    OAGameManager m_GameManager = null;
    public float m_TurnSpeed = 10.0f;

    public float m_MaxMoveSpeed = 1.5f;
    float m_CurrentMoveSpeed = 0;
    bool m_CanAttack = false;
    float m_AttackCooldown = 0;

    AIState m_AIState = AIState.MOVE;

    private void Start()
    {
        m_GameManager = OAGameManager.Instance;
    }

    // Update is called once per frame
    void Update()
    {
        switch(m_AIState)
        {
            case AIState.IDLE:
                break;

            case AIState.MOVE:
                Update_Move();
                break;

            case AIState.ATTACK:
                Update_Attack();
                break;

        }
    }

    private void Update_Attack()
    {
        m_AttackCooldown -= Time.deltaTime;

        // Cooldown keeps counting down even while attacking is not allowed.
        if (m_CanAttack && m_AttackCooldown <= 0)
        {
            m_AttackCooldown = 3.0f;
        }
    }

    private void Update_Move()
    {
        GameObject player = m_GameManager.m_Warrior;

        Vector3 delta = player.transform.position - gameObject.transform.position;
        Vector3 vectorToPlayer = delta.normalized;

        // Turn direction follows the side the player is on (the sign of the dot with left), and
        // the rate scales with 1 - dot with forward: 0 when facing, 2 when directly behind. At
        // dot 0.5 and m_TurnSpeed 10 that is 5 degrees per second.
        float dotProduct = Vector3.Dot(vectorToPlayer, gameObject.transform.forward);
        float playerOnLeft = Mathf.Sign(Vector3.Dot(vectorToPlayer, -gameObject.transform.right));
        float amount = (1.0f - dotProduct);

        gameObject.transform.rotation *= Quaternion.Euler(0, -playerOnLeft * amount * Time.deltaTime * m_TurnSpeed, 0);

        // Only within about 37 degrees of facing does speed ease toward max and attacking become
        // allowed.
        if (dotProduct > 0.8f)
        {
            m_CurrentMoveSpeed = Mathf.Lerp(m_CurrentMoveSpeed, m_MaxMoveSpeed, Time.deltaTime);

            m_CanAttack = true;
        }
        else
        {
            m_CurrentMoveSpeed = Mathf.Lerp(m_CurrentMoveSpeed, 0, Time.deltaTime);

            m_CanAttack = false;
        }

        gameObject.transform.position += gameObject.transform.forward * Time.deltaTime * m_CurrentMoveSpeed;
    }
}
