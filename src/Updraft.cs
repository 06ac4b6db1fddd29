/*
 * Sets each Flyer in its trigger to an updraft speed scaled by how central and how low it sits in
 * the collider bounds.
 */
using UnityEngine;

public class Updraft : MonoBehaviour
{
	public float speed = 10;

	private float m_height = 1;
	private float m_halfWidth = 1;

	// Use this for initialization
	void Start ()
	{
		m_height = collider.bounds.size.y;
		m_halfWidth = collider.bounds.size.x / 2;
	}
	
	void OnTriggerStay(Collider collider)
	{
		Flyer flyer = collider.GetComponent<Flyer>();
		if (flyer)
		{
			Vector3 delta = collider.transform.position - transform.position;
			// At the centre x and halfway up, the force is 1 × 0.5, which gives half speed.
			float force = Mathf.Min(1, (1 - Mathf.Abs(delta.x) / m_halfWidth)*(1 - delta.y/ m_height));

			flyer.SetUpdraftSpeed(speed * force);
		}
	}
}
