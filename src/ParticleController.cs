/*
 * A scene-wide registry that holds attractors back until moveInEnded opens the start gate, then
 * reports when all registered attractors are finished.
 */
using System.Collections.Generic;
using UnityEngine;

public class ParticleController : MonoBehaviour {

  public static ParticleController instance;
  public List<ParticleAttractor> activeParticles = new List<ParticleAttractor>();
  public bool allowParticleStart;

  void Awake()
  {
    instance = this;
  }

  public void moveInEnded()
  {
    allowParticleStart = true;   
  }

  public bool canParticlesStart()
  {
    return allowParticleStart;
  }

  public void addParticles(ParticleAttractor attractor)
  {
    activeParticles.Add(attractor);

  }

  /// <summary>
  /// Null entries are skipped, so destroyed attractors count as done; any active, started attractor
  /// gives false, and an empty list gives true.
  /// </summary>
  public bool allParticlesDone()
  {
    for(int i=0;i<activeParticles.Count;i++)
    {
      if(activeParticles[i] != null)
      {
        if(activeParticles[i].gameObject.activeSelf  && activeParticles[i].particlesStarted)
          return false;
      }
    }
    return true;
  }

}
