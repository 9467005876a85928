// Small working replacement for PoolManager's SpawnPool as the game calls it; not PoolManager.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames {
	/// <summary>
	/// Keeps the instances of each prefab: live ones, and despawned ones (inactive) for reuse.
	/// Instances are compared by reference, so one destroyed elsewhere is only dropped.
	/// </summary>
	public sealed class SpawnPool : MonoBehaviour {
		private readonly Dictionary<Transform, Transform> m_Prefab_Of = new Dictionary<Transform, Transform>(ReferenceEqualityComparer.Instance);
		private readonly Dictionary<Transform, List<Transform>> m_Despawned = new Dictionary<Transform, List<Transform>>(ReferenceEqualityComparer.Instance);
		private readonly List<Transform> m_Spawned = new List<Transform>();

		/// <summary>Spawns at the prefab's own position and rotation.</summary>
		public Transform Spawn(Transform prefab){
			return Spawn(prefab, prefab.position, prefab.rotation);
		}

		/// <summary>
		/// Reuses a despawned instance of prefab or instantiates one, under this pool; sets its pose,
		/// activates it, then calls When_Spawned(this) on its iSpawnInterface components and sends
		/// OnSpawned.
		/// </summary>
		public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot){
			Transform inst = Take_Despawned(prefab);
			if(inst == null){
				inst = (Transform)Instantiate(prefab, pos, rot);
				m_Prefab_Of[inst] = prefab;
			}
			inst.parent = transform;
			inst.position = pos;
			inst.rotation = rot;
			m_Spawned.Add(inst);
			inst.gameObject.SetActive(true);
			foreach(iSpawnInterface hook in Hooks(inst)) hook.When_Spawned(this);
			inst.gameObject.SendMessage("OnSpawned");
			return inst;
		}

		/// <summary>Spawns the particle system's GameObject and returns the copy's ParticleSystem.</summary>
		public ParticleSystem Spawn(ParticleSystem prefab, Vector3 pos, Quaternion rot){
			return Spawn(prefab.transform, pos, rot).GetComponent<ParticleSystem>();
		}

		public void Despawn(Transform instance){
			Despawn(instance, transform);
		}

		/// <summary>
		/// Sends OnDespawned, calls When_Despawn on the iSpawnInterface components, deactivates the
		/// instance and keeps it under parent (this pool if null). Does nothing unless the instance
		/// is live in this pool.
		/// </summary>
		public void Despawn(Transform instance, Transform parent){
			int index = m_Spawned.FindIndex(t => ReferenceEquals(t, instance));
			if(index < 0) return;
			m_Spawned.RemoveAt(index);
			if(instance == null){ m_Prefab_Of.Remove(instance); return; }	// destroyed elsewhere

			GameObject go = instance.gameObject;
			go.SendMessage("OnDespawned");
			foreach(iSpawnInterface hook in Hooks(instance)) hook.When_Despawn();
			go.SetActive(false);
			instance.parent = parent != null ? parent : transform;

			Transform prefab = m_Prefab_Of[instance];
			List<Transform> kept;
			if(!m_Despawned.TryGetValue(prefab, out kept)) m_Despawned[prefab] = kept = new List<Transform>();
			kept.Add(instance);
		}

		/// <summary>Despawns every live instance, oldest first.</summary>
		public void DespawnAll(){
			foreach(Transform inst in m_Spawned.ToArray()) Despawn(inst);
		}

		private Transform Take_Despawned(Transform prefab){
			List<Transform> kept;
			if(!m_Despawned.TryGetValue(prefab, out kept)) return null;
			while(kept.Count > 0){
				Transform inst = kept[kept.Count - 1];
				kept.RemoveAt(kept.Count - 1);
				if(inst != null) return inst;
				m_Prefab_Of.Remove(inst);	// destroyed while kept
			}
			return null;
		}

		private static List<iSpawnInterface> Hooks(Transform inst){
			List<iSpawnInterface> hooks = new List<iSpawnInterface>();
			foreach(Component c in inst.GetComponents<Component>()){
				iSpawnInterface hook = c as iSpawnInterface;
				if(hook != null) hooks.Add(hook);
			}
			return hooks;
		}
	}
}
