/*
 * A pooled lava enemy that, while Open, waits a random attack interval and then fires a burst of
 * fan-shaped volleys at the player. Update counts the attack timer down and, when it expires,
 * loads m_iFire_Amt with Attack_Times. Fire is attached to the inherited m_Timer_Fun_Event, and
 * Timer_Fun_Check lets it run only while shots remain and Open is set. Damage is ignored unless
 * Open and HP is positive, and the hit that empties HP runs Exp. Lava_Amt counts the lava objects
 * that have been spawned and not yet despawned.
 */
using UnityEngine;
using PathologicalGames;

public class cLava : cHitable
{
    /// <summary>
    /// Shared by every cLava: When_Spawned adds one and When_Despawn takes one away.
    /// </summary>
    public static int Lava_Amt;

    public Transform Bullet_Prefab;
    public int Head_Num;
    public float Spread_Angle;
    public float Bullet_Speed;
    /// <summary>
    /// Volleys per second within a burst; Fire sets m_fFunTimer to 1 / RPS, so RPS 2 gives half a
    /// second between volleys.
    /// </summary>
    public float RPS = 1f;

    public float Min_Attack_Time;
    public float Max_Attack_Time;
    /// <summary>
    /// How many Fire calls one expiry of the attack timer loads into m_iFire_Amt.
    /// </summary>
    public int Attack_Times;

    public ParticleSystem Exp_Prefab;

    public AudioClip Ready_Sound;
    public AudioClip Fire_Ball_Sound;

    /// <summary>
    /// Gates the attack and blink timers in Update, firing in Timer_Fun_Check, and all three damage
    /// entry points.
    /// </summary>
    public bool Open;

    /// <summary>
    /// Volleys left in the current burst; Fire lowers it by one and Timer_Fun_Check stops at zero.
    /// </summary>
    private int m_iFire_Amt;
    private float m_fAttack_Timer;
    private float m_fBlink_Timer;

    protected override void Awake()
    {
        base.Awake();

        m_Timer_Fun_Event += new CommonHandler(Fire);
        m_fAttack_Timer = Random.Range(Min_Attack_Time, Max_Attack_Time);
    }

    public override void When_Spawned(SpawnPool pool)
    {
        base.When_Spawned(pool);

        // A pooled object keeps its old timer values, so both timers are re-rolled on every spawn.
        m_fAttack_Timer = Random.Range(Min_Attack_Time, Max_Attack_Time);

        m_fBlink_Timer = Random.Range(0.2f, 10f);

        Lava_Amt++;
    }

    public override void When_Despawn()
    {
        base.When_Despawn();

        Lava_Amt--;
    }

    protected override void Update()
    {
        base.Update();

        if (m_bIsFrozen || m_bIsPaused)
        {
            return;
        }

        if (Open)
        {
            m_fAttack_Timer -= Time.deltaTime;
            if (m_fAttack_Timer <= 0)
            {
                // Reloads the burst count outright, so any volleys left from the previous burst
                // are replaced, not added to.
                m_iFire_Amt = Attack_Times;
                m_fAttack_Timer = Random.Range(Min_Attack_Time, Max_Attack_Time);
            }

            m_fBlink_Timer -= Time.deltaTime;
            if (m_fBlink_Timer <= 0)
            {
                // Restarts the blink state from its first frame on layer 0, at a random gap of 0.2
                // to 10 seconds.
                GetComponent<Animator>().Play("lava_blink", 0, 0f);
                m_fBlink_Timer = Random.Range(0.2f, 10f);
            }
        }
    }

    void Play_Open_Sound()
    {
        audio.PlayOneShot(Ready_Sound, audio.volume);
    }

    void Fire()
    {
        if (cWB_GM.WB_GM_Instance.Player == null)
        {
            return;
        }

        m_fFunTimer = 1f / RPS;

        m_iFire_Amt -= 1;

        // Converting to Vector2 drops the z difference, so aiming stays in the 2D plane.
        Vector2 l_ToPlayer = cWB_GM.WB_GM_Instance.Player.transform.position - transform.position;

        // Fans Head_Num bullets evenly across Spread_Angle centred on the player. With Head_Num 3
        // and Spread_Angle 30 the offsets are -15, 0 and 15 degrees. With Head_Num 1 the single
        // bullet leaves at -Spread_Angle / 2.
        float l_fDetriAngle = -Spread_Angle / 2f;
        for (int i = 0; i < Head_Num; ++i)
        {
            // LookRotation with forward as the view axis turns the local up axis toward the
            // player, and the offset is then applied about z.
            Quaternion l_Base_q = Quaternion.LookRotation(Vector3.forward, l_ToPlayer);
            l_Base_q = l_Base_q * Quaternion.AngleAxis(l_fDetriAngle, Vector3.forward);

            Transform l_Bullet = cWB_GM.WB_GM_Instance.Bullet_Pool.Spawn(Bullet_Prefab, transform.position, l_Base_q);
            // The bullet flies along its own up axis, which now carries the fan offset.
            l_Bullet.rigidbody2D.velocity = l_Bullet.up * Bullet_Speed;

            l_fDetriAngle += Spread_Angle / (Head_Num - 1);
        }
        audio.PlayOneShot(Fire_Ball_Sound, audio.volume);
    }

    protected override bool Timer_Fun_Check()
    {
        if (m_iFire_Amt <= 0 || !Open)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Returns true only for the hit that takes HP to zero or below; a hit on a closed or already
    /// dead lava returns false and changes nothing.
    /// </summary>
    public override bool Hit(int damage)
    {
        if (m_iHP <= 0 || !Open)
        {
            return false;
        }

        m_iHP -= damage;

        GetHit();

        // By this point GetHit has already run Exp if HP reached zero.
        if (m_iHP <= 0)
        {
            return true;
        }

        return false;
    }

    public override void BulletHit(cBullet bullet, RaycastHit2D raycastHit2D)
    {
        if (m_iHP <= 0 || !Open)
        {
            return;
        }

        m_iHP -= bullet.Damage;

        GetHit();
    }

    public override void BeamHit(int damage, RaycastHit2D raycastHit2D)
    {
        if (m_iHP <= 0 || !Open)
        {
            return;
        }

        m_iHP -= damage;

        GetHit();
    }

    public override void GetHit()
    {
        base.GetHit();

        if (m_iHP > 0)
        {
            Set_To_Hit_Color();
        }
        else if (m_iHP <= 0)
        {
            Exp();
        }
    }

    /// <summary>
    /// Drops ore, spawns the explosion from the effect pool, shakes the camera, then despawns this
    /// object.
    /// </summary>
    public void Exp()
    {
        cWB_GM.WB_GM_Instance.SpawnOre(transform.position, Ore, HeartChance);

        ParticleSystem l_Exp = cWB_GM.WB_GM_Instance.Effect_Pool.Spawn(Exp_Prefab, transform.position, Quaternion.identity);
        // Places the explosion on the "enemy_s" sorting layer at order 50.
        DalnetraTool.Set_All_Sort(l_Exp.gameObject, "enemy_s", 50);

        cWB_GM.WB_GM_Instance.ShakeCamera_M();

        Base_Despawn();
    }
}
