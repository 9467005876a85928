/*
 * Checks cBasic's life cycle through PathologicalGames SpawnPool and cPool. Spawn and despawn
 * reuse one instance and reset its state, an object from no pool is destroyed, and Instantiate
 * copies a prefab with its children. The tests also cover timers, delayed calls, freeze flags,
 * pause, audio volume and hit flash across frames. The helpers add components to inactive objects
 * and activate them only after set-up, so each component starts with its fields already set.
 * EngineHost.Step advances one 0.02 s frame, and the timings below are counted in those steps.
 */
using System.Collections.Generic;
using PathologicalGames;
using UnityEngine;
using Xunit;

// cBasic, the base of nearly every object in play, spawned from the SpawnPools that cPool hands to cWB_GM.
public class PoolTests : GameTest
{
	// A cBasic subclass that schedules delayed calls, as a game object would through Add_Uncertain_Event.
	class Delayed : cBasic
	{
		/// <summary>
		/// Each delayed call appends its parameter array, so both order and arguments can be
		/// checked.
		/// </summary>
		public readonly List<object[]> Calls = new List<object[]>();
		public void After(float time, params object[] para) { Add_Uncertain_Event(time, p => Calls.Add(p), para); }
	}

	/// <summary>
	/// Returns an active SpawnPool on a new root object.
	/// </summary>
	static SpawnPool Pool(string name, Transform parent = null)
	{
		var go = Inactive(name, parent);
		var pool = go.AddComponent<SpawnPool>();
		go.SetActive(true);
		return pool;
	}

	/// <summary>
	/// A detached prefab whose bullet does 3 damage and despawns itself after destroyTimer seconds.
	/// </summary>
	static cBullet BulletPrefab(float destroyTimer)
	{
		var prefab = EngineHost.CreatePrefab("Bullet");
		var bullet = prefab.AddComponent<cBullet>();
		bullet.Damage = 3;
		bullet.DestroyTimer = destroyTimer;
		return bullet;
	}

	/// <summary>
	/// Sets the starting sound and music volumes before the settings object wakes.
	/// </summary>
	static cBasicGameSetting Settings(float sound = 1f, float music = 1f)
	{
		var go = Inactive("Settings");
		var s = go.AddComponent<cBasicGameSetting>();
		s.InitSoundVolume = sound;
		s.InitMusicVolume = music;
		go.SetActive(true);
		return s;
	}

	/// <summary>
	/// Starts a looping clip so that isPlaying stays true until something pauses it.
	/// </summary>
	static AudioSource Playing(GameObject go, float volume = 1f)
	{
		var a = go.AddComponent<AudioSource>();
		a.clip = new AudioClip("loop", 1f);
		a.loop = true;
		a.volume = volume;
		a.Play();
		return a;
	}

	[Fact]
	public void SpawnReusesDespawnedBulletsAndRearmsTheirTimer()
	{
		var pool = Pool("Bullet_Pool");
		var prefab = BulletPrefab(1f);
		var rot = Quaternion.Euler(0, 0, 30);

		// Spawning makes a new active copy parented to the pool, with the given pose and the
		// prefab's field values.
		var t = pool.Spawn(prefab.transform, new Vector3(3, 4, 0), rot);
		var bullet = t.GetComponent<cBullet>();
		Assert.NotSame(prefab, bullet);
		Assert.True(t.gameObject.activeInHierarchy);
		Assert.Same(pool.transform, t.parent);
		Assert.Equal(new Vector3(3, 4, 0), t.position);
		Assert.Equal(30f, t.eulerAngles.z, 3);
		Assert.Equal(3, bullet.Damage);

		EngineHost.Step(30);                // 0.6 s of its 1 s
		bullet.Base_Despawn();
		Assert.False(t.gameObject.activeSelf);
		bullet.Base_Despawn();              // a second call is ignored
		Assert.False(t.gameObject.activeSelf);

		// The despawned instance is handed out again instead of a new copy being made.
		Assert.Same(t, pool.Spawn(prefab.transform, Vector3.zero, Quaternion.identity));
		Assert.True(t.gameObject.activeSelf);
		EngineHost.Step(45);                // rearmed: 0.9 s of a fresh 1 s
		Assert.True(t.gameObject.activeSelf);
		// After 55 steps, 1.1 s, the rearmed 1 s timer has despawned it.
		EngineHost.Step(10);
		Assert.False(t.gameObject.activeSelf);
		Assert.True(bullet);                // back in the pool, not destroyed
	}

	[Fact]
	public void AnObjectFromNoPoolIsDestroyed()
	{
		var go = Inactive("Shell");
		var basic = go.AddComponent<cBasic>();
		go.SetActive(true);
		// No pool owns this object, so Base_Despawn destroys it. The destruction shows after one
		// step, when the object compares false.
		basic.Base_Despawn();
		EngineHost.Step();
		Assert.False(go);
	}

	[Fact]
	public void CPoolHandsItsSevenPoolsToTheGameManager()
	{
		var gm = GameManager();
		var names = new[] { "Bullet_Pool", "Enemy_Pool", "Man_Pool", "Ore_Pool", "Effect_Pool", "Mis_Pool", "Sound_Pool" };
		// The seven pools are children of a root that stays inactive until cPool is added, so
		// cPool finds them by name when it wakes.
		var root = Inactive("Pool");
		var pools = new Dictionary<string, SpawnPool>();
		foreach (var n in names) pools[n] = Child<SpawnPool>(root, n);
		root.AddComponent<cPool>();
		root.SetActive(true);

		Assert.Same(pools["Bullet_Pool"], gm.Bullet_Pool);
		Assert.Same(pools["Enemy_Pool"], gm.Enemy_Pool);
		Assert.Same(pools["Man_Pool"], gm.Man_Pool);
		Assert.Same(pools["Ore_Pool"], gm.Ore_Pool);
		Assert.Same(pools["Effect_Pool"], gm.Effect_Pool);
		Assert.Same(pools["Mis_Pool"], gm.Mis_Pool);
		Assert.Same(pools["Sound_Pool"], gm.Sound_Pool);
	}

	[Fact]
	public void InstantiateCopiesAWeaponPrefabWithItsChildrenAndFields()
	{
		var bulletPrefab = BulletPrefab(1f);
		var prefab = EngineHost.CreatePrefab("MG_0");
		var mg = prefab.AddComponent<cMG>();
		mg.Fire_Rate = 7f;
		mg.Bullet_Prefab = bulletPrefab.transform;
		var firePoint = new GameObject("fire_point");
		firePoint.transform.parent = prefab.transform;
		firePoint.transform.localPosition = new Vector3(1, 0, 0);
		new GameObject("shell_point").transform.parent = prefab.transform;
		Child<ParticleSystem>(prefab, "gunfire");

		// The copy keeps field values and shares references to other prefabs. Its child sits at
		// the spawn point plus its local offset: (10, 2) + (1, 0).
		var copy = (GameObject)GameObject.Instantiate(prefab, new Vector3(10, 2, 0), Quaternion.identity);
		var gun = copy.GetComponent<cMG>();
		Assert.NotSame(mg, gun);
		Assert.Equal(7f, gun.Fire_Rate);
		Assert.Same(bulletPrefab.transform, gun.Bullet_Prefab);
		var copiedPoint = copy.transform.Find("fire_point");
		Assert.NotSame(firePoint.transform, copiedPoint);
		Assert.Equal(new Vector3(11, 2, 0), copiedPoint.position);
		// Awake ran on the copy and found its children.
		Assert.Equal("weapon", copy.transform.Find("gunfire").GetComponent<ParticleSystem>().renderer.sortingLayerName);
		// The prefab itself never woke, so its particle renderer keeps the default layer.
		Assert.Equal("Default", prefab.transform.Find("gunfire").GetComponent<ParticleSystem>().renderer.sortingLayerName);
	}

	[Fact]
	public void TimersAndDelayedCallsWaitWhileFrozenOrPaused()
	{
		var go = Inactive("Spark");
		var d = go.AddComponent<Delayed>();
		d.DestroyTimer = 0.2f;
		go.SetActive(true);
		// A 0.1 s call and an immediate call are queued, and the immediate one fires on the first
		// step.
		d.After(0.1f, "a", 1);
		d.After(0f, "now");

		EngineHost.Step();
		Assert.Equal(new object[] { "now" }, d.Calls[0]);
		// While frozen by flag 1 or paused, the call's clock stops, so ten steps of each pass with
		// no second call.
		cBasic.FreezeSomething(1, true);
		EngineHost.Step(10);
		Assert.Single(d.Calls);
		cBasic.FreezeSomething(1, false);
		cBasic.All_Pause(true);
		EngineHost.Step(10);
		Assert.Single(d.Calls);
		cBasic.All_Pause(false);
		// Five running steps in all, 0.1 s, fire the queued call with its two arguments.
		EngineHost.Step(3);
		Assert.Single(d.Calls);
		EngineHost.Step();
		Assert.Equal(new object[] { "a", 1 }, d.Calls[1]);
		// The 0.2 s lifetime also counts only running steps: after nine the object still exists,
		// and two more end it.
		EngineHost.Step(4);
		Assert.True(go);
		EngineHost.Step(2);
		Assert.False(go);

		// A pooled object's calls end with its despawn; they do not fire on its next use.
		var pool = Pool("Mis_Pool");
		var prefab = EngineHost.CreatePrefab("Spark");
		prefab.AddComponent<Delayed>();
		var t = pool.Spawn(prefab.transform, Vector3.zero, Quaternion.identity);
		t.GetComponent<Delayed>().After(0.1f, "old");
		t.GetComponent<Delayed>().Base_Despawn();
		// The same instance comes back, and its old call does not fire in the next 0.2 s.
		Assert.Same(t, pool.Spawn(prefab.transform, Vector3.zero, Quaternion.identity));
		EngineHost.Step(10);
		Assert.Empty(t.GetComponent<Delayed>().Calls);
	}

	[Fact]
	public void FreezeByTwoFlagsStopsBodyClipsAndAudioUntilBothAreCleared()
	{
		Settings();
		var go = Inactive("Enemy");
		var rb = go.AddComponent<Rigidbody2D>();
		rb.velocity = new Vector2(5, 0);
		rb.gravityScale = 2f;
		var anim = go.AddComponent<Animation>();
		anim.AddClip(new AnimationClip("fly"), "hover");	// a state named apart from its clip
		anim["hover"].speed = 1.5f;
		var sparks = go.AddComponent<ParticleSystem>();
		sparks.playbackSpeed = 2f;
		var audio = Playing(go);
		var basic = go.AddComponent<cBasic>();
		// Freeze_Flag is a bit mask. Only a freeze that shares one of its bits affects this
		// object, and it stays frozen while any of those bits is held.
		basic.Freeze_Flag = 1 | 2;
		basic.EffectPhysics = basic.EffectAnimation = basic.EffectAudio = true;
		go.SetActive(true);

		cBasic.FreezeSomething(4, true);    // not its flag
		Assert.False(basic.IsFrozen);
		// Freezing makes the body kinematic with no gravity, stops the animation state and the
		// particles, and pauses the audio. The body does not move even though it had a velocity of
		// 5.
		cBasic.FreezeSomething(2, true);
		Assert.True(basic.IsFrozen);
		Assert.True(rb.isKinematic);
		Assert.Equal(0f, rb.gravityScale);
		Assert.Equal(0f, anim["hover"].speed);
		Assert.Equal(0f, sparks.playbackSpeed);
		Assert.False(audio.isPlaying);
		var p = go.transform.position;
		EngineHost.Step(5);
		Assert.Equal(p, go.transform.position);

		cBasic.FreezeSomething(1, true);
		cBasic.FreezeSomething(2, false);
		Assert.True(basic.IsFrozen);        // flag 1 still holds it
		// Releasing the last held bit restores every saved value, velocity included, and the body
		// moves again.
		cBasic.FreezeSomething(1, false);
		Assert.False(basic.IsFrozen);
		Assert.False(rb.isKinematic);
		Assert.Equal(2f, rb.gravityScale);
		Assert.Equal(new Vector2(5, 0), rb.velocity);
		Assert.Equal(1.5f, anim["hover"].speed);
		Assert.Equal(2f, sparks.playbackSpeed);
		Assert.True(audio.isPlaying);
		EngineHost.Step();
		Assert.True(go.transform.position.x > p.x);

		// Without the rigid lock: frozen once while kinematic, then made dynamic, the next freeze still restores it.
		basic.True_Rigid_Lock = false;
		rb.isKinematic = true;
		cBasic.FreezeSomething(1, true);
		cBasic.FreezeSomething(1, false);
		rb.isKinematic = false;
		cBasic.FreezeSomething(1, true);
		Assert.Equal(0f, rb.gravityScale);
		cBasic.FreezeSomething(1, false);
		Assert.Equal(2f, rb.gravityScale);
	}

	[Fact]
	public void DespawnAndTurningTheFlagOffReleaseTheFreeze()
	{
		int sys = cBasicGameSetting.System_Freeze_Flag;
		var pool = Pool("Bullet_Pool");
		var prefab = BulletPrefab(0f);
		// Both bullets answer the system freeze bit and the ability freeze bit.
		prefab.Freeze_Flag = sys | cWB_GM.Ability_Freeze;
		prefab.EffectPhysics = true;
		prefab.gameObject.AddComponent<Rigidbody2D>().gravityScale = 0f;
		var a = pool.Spawn(prefab.transform, Vector3.zero, Quaternion.identity).GetComponent<cBullet>();
		var b = pool.Spawn(prefab.transform, Vector3.zero, Quaternion.identity).GetComponent<cBullet>();
		a.rigidbody2D.velocity = new Vector2(0, 8);

		cBasic.FreezeSomething(sys, true);
		Assert.True(a.IsFrozen && b.IsFrozen);
		// Despawning releases the freeze and restores the body, including its velocity of (0, 8).
		a.Base_Despawn();
		Assert.False(a.IsFrozen);
		Assert.False(a.rigidbody2D.isKinematic);
		Assert.Equal(new Vector2(0, 8), a.rigidbody2D.velocity);

		// OnOff_Freeze_Flag removes the bit from b's mask, which unfreezes b now and keeps later
		// system freezes off it.
		b.OnOff_Freeze_Flag(sys, false);
		Assert.False(b.IsFrozen);
		Assert.False(b.rigidbody2D.isKinematic);
		cBasic.FreezeSomething(sys, false);
		cBasic.FreezeSomething(sys, true);
		Assert.False(b.IsFrozen);
	}

	[Fact]
	public void PauseStopsTimeAndEveryCBasicThenResumesAtScaleOne()
	{
		var settings = Settings();
		var go = Inactive("Siren");
		var audio = Playing(go);
		var basic = go.AddComponent<cBasic>();
		basic.EffectAudio = true;
		basic.DestroyTimer = 0.1f;
		go.SetActive(true);

		cBasic.FreezeSomething(1, true);    // a pause ended while frozen leaves the audio paused
		settings.Pause(true);
		settings.Pause(false);
		Assert.False(audio.isPlaying);
		cBasic.FreezeSomething(1, false);
		Assert.True(audio.isPlaying);
		// The scale is 0.5 before pausing, and resuming sets it to 1, not back to the old value.
		Time.timeScale = 0.5f;

		settings.Pause(true);
		Assert.Equal(0f, Time.timeScale);
		Assert.True(basic.IsPause);
		Assert.False(audio.isPlaying);
		// With a 0.1 s timer, ten paused steps do not end the object, while six steps after
		// resuming do.
		EngineHost.Step(10);
		Assert.True(go);

		settings.Pause(false);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(basic.IsPause);
		Assert.True(audio.isPlaying);
		EngineHost.Step(6);
		Assert.False(go);
	}

	[Fact]
	public void VolumeIsOwnVolumeTimesTheSettingAndFollowsIt()
	{
		var settings = Settings(sound: 0.5f, music: 1f);
		var pool = Pool("Sound_Pool");
		var prefab = EngineHost.CreatePrefab("Boom");
		prefab.AddComponent<AudioSource>().volume = 0.8f;
		prefab.AddComponent<cBasic>();
		var music = Inactive("Music");
		var musicAudio = music.AddComponent<AudioSource>();
		musicAudio.volume = 0.6f;
		music.AddComponent<cBasic>().Audio_Type = cBasic.AudioType.Music;
		music.SetActive(true);

		var boom = pool.Spawn(prefab.transform, Vector3.zero, Quaternion.identity);
		// Volume is the source's own volume times the setting: 0.8 × 0.5 = 0.4 for sound and 0.6 ×
		// 1 = 0.6 for music. The new settings give 0.8 × 0.25 = 0.2 and 0.6 × 0.5 = 0.3.
		Assert.Equal(0.4f, boom.audio.volume, 4);
		Assert.Equal(0.6f, musicAudio.volume, 4);
		settings.SoundVolume = 0.25f;
		settings.MusicVolume = 0.5f;
		Assert.Equal(0.2f, boom.audio.volume, 4);
		Assert.Equal(0.3f, musicAudio.volume, 4);

		boom.GetComponent<cBasic>().Base_Despawn();
		settings.SoundVolume = 1f;          // changed while it was in the pool
		pool.Spawn(prefab.transform, Vector3.zero, Quaternion.identity);
		// On respawn the volume is worked out again from its own 0.8, so the new setting of 1
		// gives 0.8 rather than building on the earlier scaling.
		Assert.Equal(0.8f, boom.audio.volume, 4);
	}

	[Fact]
	public void HitFlashSwapsTheMaterialForFlashTimeAndRefusesASecondFlash()
	{
		var go = Inactive("Enemy");
		var r = go.AddComponent<SpriteRenderer>();
		r.sharedMaterial = new Material("Enemy");
		// original is the material the flash must put back.
		var original = r.material;
		var basic = go.AddComponent<cBasic>();
		basic.Flash_Material = new Material("Flash");
		basic.Flash_Time = 0.09f;
		go.SetActive(true);

		// A flash of 0.09 s is 4.5 steps, so the flash material still holds after three steps and
		// is gone after five.
		basic.Material_Flash();
		Assert.Same(basic.Flash_Material, r.sharedMaterial);
		EngineHost.Step(3);
		basic.Material_Flash();             // asked while one runs: ignored, the timer is not restarted
		Assert.Same(basic.Flash_Material, r.sharedMaterial);
		EngineHost.Step(2);
		Assert.Same(original, r.sharedMaterial);

		basic.Material_Flash();
		cBasic.All_Pause(true);             // a paused object's flash waits
		EngineHost.Step(5);
		Assert.Same(basic.Flash_Material, r.sharedMaterial);
		cBasic.All_Pause(false);
		EngineHost.Step(5);
		Assert.Same(original, r.sharedMaterial);
	}
}
