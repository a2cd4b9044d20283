using TMPro; // Using TextMeshPro
using UnityEngine;

/// <summary>
/// Has no behaviour, so attaching it changes nothing at runtime.
/// </summary>
public class UI_TimeLeft : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
    }
}
