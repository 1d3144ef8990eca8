using UnityEngine;

/// <summary>
/// An enemy's sounds on its AudioSource: the scream when it sights a player, the dead sound when it
/// is hit or dies.
/// </summary>
public class EnemyAudio : MonoBehaviour
{
    [SerializeField]
    private AudioClip scream_Clip;
    [SerializeField]
    private AudioClip dead_Clip;
    private AudioSource audioSource;

    void Awake()
    {
        audioSource = GetComponent<AudioSource>();
    }

    public void PlayScreamSound()
    {
        audioSource.clip = scream_Clip;
        audioSource.Play();
    }

    public void PlayDeadSound()
    {
        audioSource.clip = dead_Clip;
        audioSource.Play();
    }
}
