using System.Collections.Generic;
using UnityEngine;

public class ObstacleScript : MonoBehaviour
{
    bool m_Setup = false;
    // Start is called before the first frame update
    void Start()
    {
        GameManager.Instance.m_ObstacleScripts.Add(this);
        m_Setup = true;
    }

    private void OnEnable()
    {
        // Adds again when enabled after a disable; the first add is Start's.
        if (m_Setup)
        {
            GameManager.Instance.m_ObstacleScripts.Add(this);
        }
    }

    private void OnDisable()
    {
        // Removes only after Start has added this obstacle.
        if (m_Setup)
        {
            GameManager.Instance.m_ObstacleScripts.Remove(this);
        }
    }
}
