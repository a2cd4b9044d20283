/*
 * Plays sound effects for one game object through up to two AudioSources taken from that object at
 * Start: channel 1 for routine sounds, channel 2 for more important ones. Each Play call picks one
 * clip at random from the given array and replaces whatever that source was playing.
 */
using UnityEngine;

public class Audio_UnitData : MonoBehaviour
{
    [SerializeField]
    private AudioSource m_UnitAudioSource1; // like attack/chomp/ footsteps

    [SerializeField]
    private AudioSource m_UnitAudioSource2; // more critical audio (eg hit/damage, death)

    public AudioClip[] Attack, Death1, Death2, Pickup, Throw, Hit;

    private void Start()
    {
        // Sources found on the object replace the serialized references in component order: the
        // first becomes channel 1 and the second channel 2. With only one source, channel 2 keeps
        // its serialized value, and with none both stay as set.
        AudioSource[] tempAudioSources = gameObject.GetComponents<AudioSource>();
        if (tempAudioSources != null && tempAudioSources.Length > 0)
        {
            m_UnitAudioSource1 = tempAudioSources[0];
            if (tempAudioSources.Length > 1)
            {
                m_UnitAudioSource2 = tempAudioSources[1];
            }
        }
    }

    public void PlayAudio1(AudioClip[] whichClips)
    {
        if (whichClips == null || whichClips.Length == 0)
        {
            return;
        }
        if (m_UnitAudioSource1 == null)
        {
            Debug.LogWarning("Audio_UnitData: Cannot play a sound as there is no audio source component.");
            return;
        }

        // Random.Range with int bounds excludes the upper bound, so a three-clip array yields
        // index 0, 1 or 2.
        m_UnitAudioSource1.clip = whichClips[Random.Range(0, whichClips.Length)];
        m_UnitAudioSource1.Play();
    }

    public void StopAudio1()
    {
        m_UnitAudioSource1.Stop();
    }

    public bool IsAudioSource1Playing()
    {
        return m_UnitAudioSource1 != null && m_UnitAudioSource1.isPlaying;
    }

    public void PlayAudio2(AudioClip[] whichClips)
    {
        if (whichClips == null || whichClips.Length == 0)
        {
            return;
        }
        if (m_UnitAudioSource2 == null)
        {
            Debug.LogWarning("Audio_UnitData: Cannot play a sound as there is no audio source component.");
            return;
        }

        m_UnitAudioSource2.clip = whichClips[Random.Range(0, whichClips.Length)];
        m_UnitAudioSource2.Play();
    }

    public void StopAudio2()
    {
        m_UnitAudioSource2.Stop();
    }

    public bool IsAudioSource2Playing()
    {
        return m_UnitAudioSource2 != null && m_UnitAudioSource2.isPlaying;
    }

    private void StartAttackAudio()
    {
        // Looks up the first Audio_UnitData on this object and plays its Attack set on channel 1;
        // nothing plays when none is found.
        Audio_UnitData audioData = gameObject.GetComponent<Audio_UnitData>();
        if (audioData == null)
        {
            return;
        }
        audioData.PlayAudio1(audioData.Attack);
    }

    private void StartHitAudio()
    {
        Audio_UnitData audioData = gameObject.GetComponent<Audio_UnitData>();
        if (audioData == null)
        {
            return;
        }
        audioData.PlayAudio2(audioData.Hit);
    }
}
