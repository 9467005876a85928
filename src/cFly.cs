/*
 * Moves a pooled flying enemy left at a steady speed while it bobs on a sine wave around its spawn
 * height, turning to face its own motion. Death spawns ore and a meat effect, adds score and amp,
 * and reports a green or red kill depending on Fly_Type.
 */
using UnityEngine;

using PathologicalGames;

public class cFly : cHitable {
	public float H_Speed;
	public float V_Speed;
	public float V_Radius;

    public enum F_Type { green,read};
	public F_Type Fly_Type;

    public ParticleSystem FlyMeat;

	private float m_fRadian = 0;
	private Vector3 m_StartPos;
    private ParticleSystem m_Engine;

    protected override void Awake()
    {
        base.Awake();

        m_Engine = GetComponentInChildren<ParticleSystem>();

        m_Engine.renderer.sortingLayerName = "enemy_s";
    }

	public override void When_Spawned (SpawnPool pool)
	{
		base.When_Spawned (pool);

		m_fRadian = 0;
		m_StartPos = transform.position;

        // Clearing before Play restarts the engine particles, so a reused pooled fly does not keep
        // old ones.
        m_Engine.Clear();
        m_Engine.Play();


    }

	public void SetRadian(float r)
	{
		m_fRadian = r;
	}

	protected override void FixedUpdate()
	{

		base.FixedUpdate();

        if (m_bIsFrozen)
            return;

        m_fRadian += V_Speed * Time.fixedDeltaTime;

        // Example: V_Radius 50 and a phase of pi/2 put the fly 50 units above m_StartPos.y, while
        // x keeps moving left by H_Speed per second.
        Vector2 _nextPos = new Vector2(rigidbody2D.position.x - H_Speed * Time.fixedDeltaTime
            ,m_StartPos.y + Mathf.Sin(m_fRadian) * V_Radius);

		
		// This is taken before the border drift is added, so the facing follows only the fly's own
		// path.
		Vector2 _relative_speed = _nextPos - rigidbody2D.position;

        if (cWB_GM.WB_GM_Instance != null)
        _nextPos += cWB_GM.WB_GM_Instance.GetBorderSpeed()*Time.fixedDeltaTime;

        int Left_Or_Right = 0;

        float _angle = DalnetraTool.V2_Angle(Vector2.up,_relative_speed,out Left_Or_Right);

		rigidbody2D.MoveRotation(_angle * Left_Or_Right);
        rigidbody2D.MovePosition(_nextPos);
	}

    public override void GetHit ()
        {
            base.GetHit ();
            
            if (m_iHP>0)
                Set_To_Hit_Color();
            else
            {
                cWB_GM.WB_GM_Instance.SpawnOre(transform.position,Ore,HeartChance);
                cWB_GM.WB_GM_Instance.Effect_Pool.Spawn(FlyMeat,transform.position,Quaternion.identity);
                cWB_GM.WB_GM_Instance.Add_Score(Score,transform.position);
                cWB_GM.WB_GM_Instance.Add_Amp(Amp);

                if (Fly_Type == F_Type.green)
                    cWB_GM.WB_GM_Instance.Kill_Some_One(cWB_GM.EnemyType.green);
                else
                    cWB_GM.WB_GM_Instance.Kill_Some_One(cWB_GM.EnemyType.red);

                Base_Despawn();
            }

        }
}
