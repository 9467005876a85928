/*
 * Base for lockable items: an Unlock flag and an overridable, empty StateCheck.
 */
using UnityEngine;

public class cLockItem : MonoBehaviour
{
    public bool Unlock = false;

    public virtual void StateCheck()
    {

    }
}
