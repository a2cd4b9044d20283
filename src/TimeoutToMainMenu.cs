using UnityEngine;
using UnityEngine.SceneManagement;

public class TimeoutToMainMenu : MonoBehaviour
{
    float m_StartTime = 0;

    // Start is called before the first frame update
    void Start()
    {
        m_StartTime = Time.time;
    }

    // Update is called once per frame
    void Update()
    {
        // Switches to the main menu once more than 3 seconds have passed since Start.
        if (Time.time - m_StartTime > 3.0f)
        {
            SceneManager.LoadScene("MAINMENUSCENE");
        }
    }
}
