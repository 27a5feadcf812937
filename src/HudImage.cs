/*
 * Holds only a public timer value set in the Inspector, with no behavior of its own.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class HudImage : MonoBehaviour
{
	public float timer;
	
}
