/*
 * Spawns one airship from the enemy pool just outside one of the four sides of the border area.
 * The spawner registers itself with the game manager under the airship key so it can be triggered
 * from there.
 */
using UnityEngine;

using PathologicalGames;

public class cAirshipSpawner : cSpawner {

    public Transform Airship_Prefab;
    
    protected override void Awake()
        {
            base.Awake();
            
            cWB_GM.WB_GM_Instance.Spawner_Dic.Add(SpawnerEnum.airship,this);
        }

    public override void SpawnEnemyRandom()
        {
            base.SpawnEnemyRandom();

            Vector2 _pos = cWB_GM.WB_GM_Instance.GetBorderPos();

            // Integer Random.Range excludes the upper bound, so n runs from 0 to 3 and each side
            // has equal odds.
            int n = Random.Range(0,4);

            if (n == 0)
                {
                    _pos.x -= 800;
                    // The free coordinate is kept 100 units inside the rect. Example: yMin -360
                    // and yMax 360 give a y between -260 and 260.
                    _pos.y = Random.Range(cWB_GM.WB_GM_Instance.GetBorderRect().yMin+100,cWB_GM.WB_GM_Instance.GetBorderRect().yMax-100);
                }
            else if (n == 1)
                {
                    _pos.x += 800;
                    _pos.y = Random.Range(cWB_GM.WB_GM_Instance.GetBorderRect().yMin+100,cWB_GM.WB_GM_Instance.GetBorderRect().yMax-100);
                }
            else if (n == 2)
                {
                    _pos.y += 430;
                    _pos.x = Random.Range(cWB_GM.WB_GM_Instance.GetBorderRect().xMin+100,cWB_GM.WB_GM_Instance.GetBorderRect().xMax-100);
                }
            else if (n == 3)
                {
                    _pos.y -= 430;
                    _pos.x = Random.Range(cWB_GM.WB_GM_Instance.GetBorderRect().xMin+100,cWB_GM.WB_GM_Instance.GetBorderRect().xMax-100);
                }

            SpawnEnemy(_pos,Airship_Prefab);
        }
    
    /// <summary>
    /// para is not read here, and each trigger spawns one ship.
    /// </summary>
    public override void TriggerSpawn (int[] para = null)
        {
            base.TriggerSpawn (para);
            
            SpawnEnemyRandom();
        }
    

}
