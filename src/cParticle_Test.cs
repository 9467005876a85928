using UnityEngine;

public class cParticle_Test : MonoBehaviour {
	
	private ParticleSystem m_Particle;
	
	void Awake() {
		m_Particle = GetComponent<ParticleSystem>();
	}
	
	// Update is called once per frame
	void Update () {
		// Pressing T replays the particle for testing.
		if(Input.GetKeyDown(KeyCode.T)) {
			m_Particle.Play();
		}
	}
}
