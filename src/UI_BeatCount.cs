using TMPro; // Using TextMeshPro
using UnityEngine;

/// <summary>
/// Shows the linked player's current bomb count every frame. Nothing updates while m_Player is
/// unset.
/// </summary>
public class UI_BeatCount : MonoBehaviour
{
    public PlayerController m_Player;
    public TextMeshProUGUI m_BeatDisplayText;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (m_Player)
        {
            UpdateBeatDisplay();
        }
    }

    void UpdateBeatDisplay()
    {
        m_BeatDisplayText.text = m_Player.m_CurrentBombs.ToString();
    }
}
