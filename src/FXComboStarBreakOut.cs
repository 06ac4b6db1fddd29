/*
 * Temporarily boosts a particle system. BreakOut only raises a flag, and the next Update turns it
 * into a coroutine. That coroutine multiplies emission rate and start speed by NumberMul and
 * SpeedMul, waits DelayTime seconds, then restores the values captured in Awake.
 */
using UnityEngine;
using System.Collections;

public class FXComboStarBreakOut : MonoBehaviour {

	public float SpeedMul = 2;
	public float NumberMul = 2;
	public float DelayTime = 2;
	public bool Bomb = false;
	public ParticleSystem _particleSystem;
	
	private float orginParticleEmissionRate;
	private float orginParticleStartSpeed;
	
	private bool isBreakOuting = false;
	
	private IEnumerator delayResumeEnum;
	
	
	void Awake(){
		if(_particleSystem != null){
			orginParticleEmissionRate = _particleSystem.emissionRate;
			orginParticleStartSpeed = _particleSystem.startSpeed;
		}
	}
	
	public void BreakOut(){
		Bomb = true;
	}
	
	void Update () {
		if(Bomb && _particleSystem != null){
			Bomb = false;
			// A break-out during a running boost stops the old coroutine, so its restore step
			// cannot cut the new boost short; the new one waits the full delay again.
			if(isBreakOuting){
				StopCoroutine(delayResumeEnum);
			}
			StartCoroutine(delayResumeEnum = DelayResume(DelayTime));
		}
	}
	
	
	private IEnumerator DelayResume(float time){
		isBreakOuting = true;
		// Scales the values saved in Awake rather than the current ones, so boosts never compound:
		// a base rate of 10 with NumberMul 2 gives 20 however many times BreakOut is called.
		_particleSystem.emissionRate = orginParticleEmissionRate*NumberMul;
		_particleSystem.startSpeed = orginParticleStartSpeed*SpeedMul;
		yield return new WaitForSeconds(time);
		_particleSystem.emissionRate = orginParticleEmissionRate;
		_particleSystem.startSpeed = orginParticleStartSpeed;
		isBreakOuting = false;
		yield return null;
	}
}
