/*
 * Plays a clip on pointer click through the AudioSource on the main camera's first child, which
 * must exist at Start.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ButtonSound : MonoBehaviour, IPointerClickHandler
{
    public AudioClip clip;
    AudioSource aSource;
    public float volume = 1f;

    void Start()
    {
        aSource = Camera.main.transform.GetChild(0).GetComponent<AudioSource>();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        aSource.PlayOneShot(clip, volume);
    }


}
