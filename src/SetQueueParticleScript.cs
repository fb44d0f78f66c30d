/*
 * Raises the render queue of every child particle system's material by 1000 once at start, so
 * those particles draw later.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class SetQueueParticleScript : MonoBehaviour {

	public object particleSystemArr;

	public virtual void  Start (){
		
		// GetComponentsInChildren also returns a particle system on this object itself.
		particleSystemArr=GetComponentsInChildren(typeof(ParticleSystem));
		foreach(ParticleSystem particle in (IEnumerable) particleSystemArr){
			particle.renderer.material.renderQueue += 1000;
		}

	}
	
	public virtual void  LateUpdate (){
	  
	}
}
