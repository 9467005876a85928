/*
 * A destructible beam emitter whose child "wave" object does the pushing. Taking it from the pool
 * resets that wave through Wave_Init. When its HP reaches zero it drops ore, shows an explosion on
 * the "building" layer, adds score and amp, shakes the camera, credits a push_beam kill and
 * despawns.
 */
using UnityEngine;

public class cPush_Beam : cHitable {

    public ParticleSystem Exp_Prefab;

    Transform m_Wave_Trans;

    protected override void Awake()
    {
        base.Awake();
        m_Wave_Trans = DalnetraTool.GetChildTransform(gameObject, "wave");
    }

    public override void When_Spawned(PathologicalGames.SpawnPool pool)
    {
	    base.When_Spawned (pool);
        m_Wave_Trans.GetComponent<cPush_Beam_Wave>().Wave_Init();
    }
    public override void GetHit()
    {
        base.GetHit();
        if (m_iHP > 0)
        {
            Set_To_Hit_Color();
        }
        else
        {
            cWB_GM.WB_GM_Instance.SpawnOre(transform.position, Ore, HeartChance);
            ParticleSystem ex = cWB_GM.WB_GM_Instance.Effect_Pool.Spawn(Exp_Prefab, transform.position, Quaternion.identity);
            DalnetraTool.Set_All_Sort(ex.gameObject, "building", 10);
            // give score
            cWB_GM.WB_GM_Instance.Add_Score(Score, transform.position);
            cWB_GM.WB_GM_Instance.Add_Amp(Amp);
            // camera shake
            cWB_GM.WB_GM_Instance.ShakeCamera_L();
            cWB_GM.WB_GM_Instance.Kill_Some_One(cWB_GM.EnemyType.push_beam);
            Base_Despawn();
        }

    }


}
