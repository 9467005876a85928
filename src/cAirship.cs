/*
 * Drives a pooled enemy airship that either flies straight across the play area or first climbs or
 * descends to a chosen height, spinning its rotor children as it goes. On spawn, Self_Set picks
 * the heading from which side of the border position the ship appeared and decides whether to
 * start in vertical mode. Spawn_Turrent then fills every child cTurrent_Spawner, and on despawn
 * the child turrets are despawned with the ship. Each physics step, FixedUpdate moves the ship
 * through Go_Forward or Go_Target_Height, with m_bGo switching between them. GetHit handles damage
 * and the death rewards.
 */
using UnityEngine;

using PathologicalGames;

public class cAirship : cHitable {
    
    public float Speed;
    public float UpDownSpeed;

    public ParticleSystem Exp_Prefab;

    public float Rotor_Speed;

    /// <summary>
    /// Filled once in Awake by DalnetraTool.GetChildsComponent with "rotor". Later rotation reuses
    /// this array, so only transforms found at Awake are spun.
    /// </summary>
    private Transform[] m_Rotor_Trans;
    private float m_fUpDownSpeed;
    private float m_fTarget_Height;

    /// <summary>
    /// True means horizontal travel; false means the ship is still moving toward m_fTarget_Height.
    /// </summary>
    private bool m_bGo = true;
    
    protected override void Awake()
        {
            base.Awake();
            
            m_Rotor_Trans = DalnetraTool.GetChildsComponent<Transform>(gameObject,"rotor").ToArray();
            
        }

    protected override void OnSpawned ()
        {
            base.OnSpawned();

            Self_Set();

            Spawn_Turrent();
        }
    
    protected override void OnDespawned ()
        {
            base.OnDespawned ();

            // Turrets are looked up among the children at despawn time, so only turrets still
            // parented under the ship are despawned here.
            cTurrent[] _turrents = GetComponentsInChildren<cTurrent>();

        
                foreach(var _turrent in _turrents)
                    _turrent.Base_Despawn();
        }

    public void Spawn_Turrent()
        {
            cTurrent_Spawner[] _spawners = GetComponentsInChildren<cTurrent_Spawner>();

        foreach(var _spawner in _spawners)
            {
                GameObject _go = _spawner.Spawn_Turrent();

                DalnetraTool.Set_All_Sort(_go,"enemy_L",-1);
            }
        }

    protected override void FixedUpdate()
        {
            base.FixedUpdate();

            if (m_bIsFrozen)
                return;

            // The frozen check comes first, so both rotor spin and movement stop while frozen.
            // Rotate takes degrees, so a Rotor_Speed of 360 with a fixed step of 0.02 turns each
            // rotor 7.2 degrees per step.
            for (int i = 0; i < m_Rotor_Trans.Length;i++)
                m_Rotor_Trans[i].Rotate (Vector3.up,Rotor_Speed * Time.fixedDeltaTime,Space.Self);

        
            if (m_bGo)
                Go_Forward();
            else
                Go_Target_Height();
        }

    public override void GetHit ()
        {
            base.GetHit ();

        


            // m_iHP is read after base.GetHit, so the check sees whatever the base call left.
            // Death pays ore, score and amp, shakes the camera, reports the kill and returns the
            // ship to its pool.
            if (m_iHP>0)
                Set_To_Hit_Color();
            else
        {
            cWB_GM.WB_GM_Instance.SpawnOre(transform.position,Ore,HeartChance);
            
            ParticleSystem _part =cWB_GM.WB_GM_Instance.Effect_Pool.Spawn(Exp_Prefab,transform.position,Quaternion.identity);
            DalnetraTool.Set_All_Sort(_part.gameObject,  "enemy_L",10);
            
            cWB_GM.WB_GM_Instance.Add_Score(Score,transform.position);
            cWB_GM.WB_GM_Instance.Add_Amp(Amp);
            cWB_GM.WB_GM_Instance.ShakeCamera_L();
            cWB_GM.WB_GM_Instance.Kill_Some_One(cWB_GM.EnemyType.airship);
            
            Base_Despawn();
        }
        
    }
    
    private void Go_Forward()
        {
            // Example: Speed 100 with a fixed step of 0.02 moves the ship 2 units per step along
            // x, with the sign from (int)m_LR, plus the border's drift for that step.
            Vector2 _velo = new Vector2(Speed,0) * (int)m_LR;
            
            if (cWB_GM.WB_GM_Instance != null)
                _velo += cWB_GM.WB_GM_Instance.GetBorderSpeed();;
            
            rigidbody2D.MovePosition((Vector2) transform.position + _velo *Time.fixedDeltaTime);
        }
    
    private void Go_Target_Height()
        {
            Vector2 _velo = new Vector2(0,m_fUpDownSpeed);
            
            if (cWB_GM.WB_GM_Instance != null)
                _velo += cWB_GM.WB_GM_Instance.GetBorderSpeed();;
        
            rigidbody2D.MovePosition((Vector2) transform.position + _velo *Time.fixedDeltaTime);
        
            // The target counts as reached once y passes it in the direction of travel, so
            // overshooting within one step still switches back to forward flight. With
            // m_fUpDownSpeed at zero, neither branch runs and m_bGo stays false.
            if (m_fUpDownSpeed>0)
            {
            if (transform.position.y >= m_fTarget_Height)
                m_bGo = true;
            }
            else if (m_fUpDownSpeed<0)
            {
                if (transform.position.y <= m_fTarget_Height)
                    m_bGo = true;
            }

        }
    
    private void Self_Set()
        {
               if (cWB_GM.WB_GM_Instance == null)
                    return;

            // A ship spawned left of the border position heads right, and one spawned right of it
            // heads left, so it always crosses toward the middle.
            if (transform.position.x < cWB_GM.WB_GM_Instance.GetBorderPos().x)
                Set_LR(Left_Right.right);
            else
                Set_LR(Left_Right.left);

            // Ships spawned above or below the border first move vertically to a random height,
            // scaled by 0.66, before moving forward; the others go forward at once.
            m_bGo = true;
            if (transform.position.y < cWB_GM.WB_GM_Instance.GetBorderRect().yMin)
                {
                // Example: a rect from -300 to 300 and a roll of 200 give a target height of 132.
                // A ship below yMin then rises at UpDownSpeed until y reaches that height.
                m_fTarget_Height = Random.Range(cWB_GM.WB_GM_Instance.GetBorderRect().yMin,cWB_GM.WB_GM_Instance.GetBorderRect().yMax) *0.66f;
                m_fUpDownSpeed = UpDownSpeed;
                m_bGo = false;
                }
            else if(transform.position.y > cWB_GM.WB_GM_Instance.GetBorderRect().yMax)
                {
                m_fTarget_Height = Random.Range(cWB_GM.WB_GM_Instance.GetBorderRect().yMin,cWB_GM.WB_GM_Instance.GetBorderRect().yMax) *0.66f;
                m_fUpDownSpeed = -UpDownSpeed;
                m_bGo = false;
                }

        }
}
