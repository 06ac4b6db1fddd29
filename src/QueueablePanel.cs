/*
 * Base for panels that own a Transition and implement Show.
 */
using UnityEngine;

public abstract class QueueablePanel : MonoBehaviour
{
	public Transition transition;

	public abstract void Show();
}
