/*
 * On Awake, looks up seven SpawnPool children by fixed names and assigns each to its field on
 * cWB_GM.WB_GM_Instance. The manager instance must exist by then, and spawns through those fields
 * depend on this having run.
 */
using UnityEngine;
using PathologicalGames;

/// <summary>
/// 对象池类。
/// 每个对象池都有一个隔绝视线的容器便于管理，这里就是声明了各个容器并对管理它们的容器进行了引用。
/// </summary>
public class cPool : MonoBehaviour
{

	void Awake ()
	{
		//Bullet
		cWB_GM.WB_GM_Instance.Bullet_Pool = DalnetraTool.GetChildComponent<SpawnPool>(gameObject, "Bullet_Pool");
		//Enemy
		cWB_GM.WB_GM_Instance.Enemy_Pool = DalnetraTool.GetChildComponent<SpawnPool>(gameObject, "Enemy_Pool");
		//Man
		cWB_GM.WB_GM_Instance.Man_Pool = DalnetraTool.GetChildComponent<SpawnPool>(gameObject, "Man_Pool");
		//Ore
		cWB_GM.WB_GM_Instance.Ore_Pool = DalnetraTool.GetChildComponent<SpawnPool>(gameObject, "Ore_Pool");
		//Effect
		cWB_GM.WB_GM_Instance.Effect_Pool = DalnetraTool.GetChildComponent<SpawnPool>(gameObject, "Effect_Pool");
		//Mis
		cWB_GM.WB_GM_Instance.Mis_Pool = DalnetraTool.GetChildComponent<SpawnPool>(gameObject, "Mis_Pool");
		//Sound
		cWB_GM.WB_GM_Instance.Sound_Pool = DalnetraTool.GetChildComponent<SpawnPool>(gameObject, "Sound_Pool");
	}
}
