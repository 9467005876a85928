/// <summary>
/// Called by the pool on every component of an instance it spawns (passing itself) and despawns.
/// </summary>
public interface iSpawnInterface {
	void When_Spawned(PathologicalGames.SpawnPool pool);
	void When_Despawn();
}
