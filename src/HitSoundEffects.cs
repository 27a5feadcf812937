/*
 * Plays random body or metal hit clips from static methods. Awake copies the Inspector references
 * into static fields, so Awake must have run before any call. The two sources alternate to spread
 * consecutive hits.
 */
using UnityEngine;
using System.Collections.Generic;

public class HitSoundEffects : MonoBehaviour
{
    [SerializeField] private AudioSource s_soundSource;
    [SerializeField] private AudioSource s_soundSource1;
    public static AudioSource soundSource;
    public static AudioSource soundSource1;

    [SerializeField] private List<AudioClip> s_bodyHitClips;
    public static List<AudioClip> bodyHitClips;

    [SerializeField] private List<AudioClip> s_metalHitClips;
    public static List<AudioClip> metalHitClips;

    void Awake()
    {
        soundSource = s_soundSource;
        soundSource1 = s_soundSource1;
        metalHitClips = s_metalHitClips;
        bodyHitClips = s_bodyHitClips;
    }

    /// <summary>
    /// Shared by both methods and toggled before use, so the first call plays on soundSource1.
    /// </summary>
    static bool isFirstSource = true;
    
    public static void SoldierHitSound()
    {
        isFirstSource = !isFirstSource;

        if (isFirstSource)
        {
            // The upper bound of the integer Random.Range is exclusive, which keeps the index
            // valid. The list must be non-empty.
            soundSource.PlayOneShot(bodyHitClips[Random.Range(0, bodyHitClips.Count)]);
        }
        else
        {
            soundSource1.PlayOneShot(bodyHitClips[Random.Range(0, bodyHitClips.Count)]);
        }
    }

    public static void MetalHitSound()
    {
        isFirstSource = !isFirstSource;

        if (isFirstSource)
        {
            soundSource.PlayOneShot(metalHitClips[Random.Range(0, metalHitClips.Count)]);
        }
        else
        {
            soundSource1.PlayOneShot(metalHitClips[Random.Range(0, metalHitClips.Count)]);
        }
    }

}
