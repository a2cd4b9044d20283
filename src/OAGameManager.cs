using UnityEngine;

public class OAGameManager : MonoBehaviour
{

    static OAGameManager s_Instance;

    public GameObject m_Inventor = null;
    public GameObject m_Warrior = null;

    public GameObject m_GroundMonsterPrefab = null;
    public GameObject m_FlyingMonsterPrefab = null;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public static OAGameManager Instance
    {
        get
        {
            // Outside play mode the static is not used, so the scene is searched instead.
            if (!Application.isPlaying)
                return FindObjectOfType<OAGameManager>();

            return s_Instance;
        }
    }

    public static bool HasInstance
    {
        get
        {
            if (!Application.isPlaying)
                return FindObjectOfType<OAGameManager>() != null;

            return s_Instance != null;
        }
    }

    protected virtual void OnEnable()
    {
        // The first enabled instance wins, also when it is enabled again; later ones only log an
        // error.
        if (s_Instance == null || s_Instance == this)
        {
            s_Instance = this;
        }
        else
        {
            Debug.LogError("More than one instance of GameManager found!", this);
        }
    }
}
