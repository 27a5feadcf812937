/*
 * Builds a configured AudioSource on a new child object of a given GameObject and returns it.
 * Every such child is filed under one "All Audio Sources" holder, which is created on first use,
 * and optional self-destruction is timed from the clip length.
 */
using UnityEngine;

public class RTC_CreateAudioSource : MonoBehaviour {

    // Creates new AudioSource.
    public static AudioSource NewAudioSource(GameObject go, string audioName, float minDistance, float maxDistance, float volume, AudioClip audioClip, bool loop, bool playNow, bool destroyAfterFinished)
    {
        GameObject audioSource = new GameObject(audioName);
        audioSource.AddComponent<AudioSource>();
        AudioSource s = audioSource.GetComponent<AudioSource>();
        s.transform.position = go.transform.position;
        s.transform.rotation = go.transform.rotation;
        s.transform.parent = go.transform;
        s.minDistance = minDistance;
        s.maxDistance = maxDistance;
        s.volume = volume;
        s.clip = audioClip;
        s.loop = loop;
        s.dopplerLevel = .5f;

        // Both distances at zero select fully 2D sound (spatialBlend 0); any other pair makes the
        // source fully 3D.
        if(minDistance == 0 && maxDistance == 0)
            s.spatialBlend = 0;
        else
            s.spatialBlend = 1;

        if (playNow)
        {
            s.playOnAwake = true;
            s.Play();
        }
        else
        {
            s.playOnAwake = false;
        }

        // A 2.5-second clip removes the object 2.5 seconds from now; with no clip it is removed
        // without delay.
        if (destroyAfterFinished)
        {
            if (audioClip)
                Destroy(audioSource, audioClip.length);
            else
                Destroy(audioSource);
        }

        if (go.transform.Find("All Audio Sources"))
            audioSource.transform.SetParent(go.transform.Find("All Audio Sources"));
        else
        {
            GameObject allAudioSources = new GameObject("All Audio Sources");
            allAudioSources.transform.SetParent(go.transform, false);
            audioSource.transform.SetParent(allAudioSources.transform, false);
        }

        return s;
    }

}
