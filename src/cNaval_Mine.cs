/*
 * A naval mine that pulses its glow while idle. Once the living player comes within range, it
 * starts a countdown, flashes quickly and plays its sound. When the countdown ends it explodes and
 * can hit the player. Shooting it down first gives kill credit, score, amp and ore, and then
 * triggers the same explosion. When_Spawned clears the timer and pulse phase so a pooled mine
 * starts idle.
 */
using UnityEngine;

public class cNaval_Mine : cHitable {

    public Color Dark;
    public Color Bright;
    public Color Active_Color;
    public float DarkPart;
    public float FlashSpeed;
    /// <summary>
    /// This value is compared with the squared distance, so it is the square of the trigger radius.
    /// For example, 10000 means 100 units.
    /// </summary>
    public float Detect_Range;
    public float CountDown;
    public ParticleSystem Exp_Prefab;
    public float Exp_Radius;
    public LayerMask Target_Layer;

    /// <summary>
    /// Above zero the mine is counting down to its explosion, and at zero or below it is idle.
    /// Because detection only checks an idle mine, the countdown is never restarted once begun.
    /// </summary>
    float m_fTimer = 0f;
    float m_fRadian = 0f;
    SpriteRenderer m_Glow;

    protected override void Awake()
    {
        base.Awake();
        m_Glow = DalnetraTool.GetChildComponent<SpriteRenderer>(gameObject, "glow");
    }

    public override void When_Spawned(PathologicalGames.SpawnPool pool)
    {
	    base.When_Spawned (pool);
        m_fRadian = 0;
        m_fTimer = 0;
        audio.Stop();
    }

    protected override void Update()
    {
	    base.Update ();
        if (m_bIsFrozen || m_bIsPaused)
        {
            return;
        }
        if (m_fTimer <= 0)
        {
            m_fRadian += Time.deltaTime * FlashSpeed;
            // The absolute value of the sine makes the glow pulse from Dark to Bright and back
            // twice per cycle of m_fRadian.
            float lerp = Mathf.Abs(Mathf.Sin(m_fRadian));
            m_Glow.color = Color.Lerp(Dark, Bright, lerp);
        }
        else
        {
            m_fRadian += Time.deltaTime * FlashSpeed * 20;
            // Once armed, the flashing runs 20 times faster. The glow is Dark while the sine is
            // above DarkPart. For example, DarkPart 0.5 leaves it dark for one third of each
            // cycle.
            if (Mathf.Sin(m_fRadian) > DarkPart)
            {
                m_Glow.color = Dark;
            }
            else
            {
                m_Glow.color = Active_Color;
            }
        }
    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();
        if (m_bIsFrozen)
        {
            return;
        }

        if (cWB_GM.WB_GM_Instance.Player != null && cWB_GM.WB_GM_Instance.Player.HP > 0 && m_fTimer <= 0)
        {
            Vector2 dis = cWB_GM.WB_GM_Instance.Player.transform.position - transform.position;
            float dis_squ = dis.sqrMagnitude;
            if (dis_squ <= Detect_Range)
            {
                m_fTimer = CountDown;
                if (!audio.isPlaying)
                {
                    audio.Play();
                }
                
            }
        }

        if (m_fTimer > 0)
        {
            m_fTimer -= Time.fixedDeltaTime;
            if (m_fTimer <= 0)
            {
                // A mine whose countdown runs out explodes without giving score, ore or kill
                // credit, since those are given only in GetHit.
                Exp();
            }
        }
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
            cWB_GM.WB_GM_Instance.Kill_Some_One(cWB_GM.EnemyType.mine);
            cWB_GM.WB_GM_Instance.Add_Score(Score, transform.position);
            cWB_GM.WB_GM_Instance.Add_Amp(Amp);
            cWB_GM.WB_GM_Instance.SpawnOre(transform.position, Ore, HeartChance);
            Exp();
        }

    }

    void Exp()
    {
        ParticleSystem ex = cWB_GM.WB_GM_Instance.Effect_Pool.Spawn(Exp_Prefab, transform.position, Quaternion.identity);
        DalnetraTool.Set_All_Sort(ex.gameObject, m_Glow.sortingLayerName, 10);

        // Any collider on Target_Layer within Exp_Radius makes the player take one hit, whichever
        // collider it is.
        Collider2D col = Physics2D.OverlapCircle(transform.position, Exp_Radius, Target_Layer);
        
        if (col != null)
        {
            cWB_GM.WB_GM_Instance.Player.Get_Hit(1);
        }
        cWB_GM.WB_GM_Instance.ShakeCamera_L();
        Base_Despawn();
    }





}
