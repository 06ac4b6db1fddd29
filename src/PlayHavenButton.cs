/*
 * Holds a serialized placement string and has an empty click handler.
 */
using UnityEngine;

public class PlayHavenButton : MonoBehaviour 
{
	[SerializeField]
	string m_placement;

	void OnClick()
	{
	}
}
