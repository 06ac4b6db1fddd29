/*
 * Handles a line collider's break and contact events, attached on enable and removed on disable. A
 * break launches the collider and awards breakCollectCount collectables. Staying in contact awards
 * one collectable each time contactCollectDelay is exceeded. Both paths can ignite the player.
 */
using UnityEngine;

public class TreasurePool : MonoBehaviour 
{
	public LineCollider lineCollider;

	public Vector3 bonusVelocity = new Vector3(1.0f,0,0);


	public float breakFriction;
	public float breakBounce;
	public int breakCollectCount = 10;

	public float contactFriction;
	public float contactBounce;
	public float contactCollectDelay = 0.5f;
	

	public Sound[] impactSounds;

	public GameObject contactEffect;

	public Sound contactSound;
	public Sound breakSound;
	private float contactTime;
	private int contactIgnitionCount = 0;
    public Sprite sprite;

	void OnEnable()
	{
		lineCollider.OnBreak += OnBreak;
		lineCollider.OnContact += OnContact;


	    if (sprite != null)
	    {
	        Vector3 scale = sprite.transform.localScale;
	        // Random.Range(0, 100) yields 0 to 99, so 51 to 99 keep the scale and 0 to 50 mirror
	        // it.
	        scale.x = Random.Range(0, 100) > 50 ? scale.x*1.0f : scale.x*-1.0f;
	        sprite.transform.localScale = scale;
	    }

	}
	
	void OnDisable()
	{
		lineCollider.OnBreak -= OnBreak;
		lineCollider.OnContact -= OnContact;
	}

	void OnBreak(GeometryUtils.ContactInfo contactInfo, CircleCollider sourceCollider)
	{
		// The velocity is always (50, 50, 0), and the rotation then turns the collider's up axis
		// toward (-1, 1).
		sourceCollider.velocity = new Vector3(1.0f,1.0f,0) 
		    *50.0f;

        Vector3 targetDir = new Vector3(-1f, 1f);
        targetDir.Normalize();
        sourceCollider.transform.rotation = Quaternion.LookRotation(Vector3.forward, targetDir);

	    if (Player.Instance.Collider == sourceCollider)
	    {
	        Player.Instance.Ignite();
	    }

		SkiGameManager.Instance.IncrementCollectableCount(breakCollectCount);

		if(breakSound != null)
		{
			if(sourceCollider.gameObject.GetComponent<PlayerSkier>() != null)
			{
				SoundManager.Instance.PlaySound(breakSound);
			}
		}
	}

	void OnContact(GeometryUtils.ContactInfo contactInfo, CircleCollider sourceCollider)
	{
	    // Frame time accumulates per contact callback: with a 0.5 s delay at 60 fps, a collectable
	    // comes about every 31 frames, then the timer restarts.
	    contactTime += Time.deltaTime;
		if(contactTime > contactCollectDelay)
		{
			contactTime = 0;

			SkiGameManager.Instance.IncrementCollectableCount(1);

			if(contactEffect != null )
			{
				Pool.Spawn(contactEffect, contactInfo.position, Quaternion.identity);
			}

			if(contactSound != null)
			{
				if(sourceCollider.gameObject.GetComponent<PlayerSkier>() != null)
				{
					SoundManager.Instance.PlaySound(contactSound);
				}
			}
		}

		// The count rises on the first contact from any collider, so a player arriving later is
		// not ignited here.
		if( contactIgnitionCount < 1 )
		{
			if(Player.Instance.Collider == sourceCollider)
			{
				Player.Instance.Ignite();
			}
			contactIgnitionCount++;
		}
	}
}
