using UnityEngine;

[ExecuteInEditMode]		//	This instruct the script what to do when game is NOT runnng, this is essential for editor extension, 				
public class cBezier_Point : MonoBehaviour
{
	public string[] Comment;
	
	public	int			SEGMENTS_PER_CURVE	= 2;			// You can modify this number to adjust the accuracy of Curve

	public	bool	Symmetry	= true;			// True: Same handle offset for both sides, Flase: Mirror handles

	private Transform		m_C1;
	private Transform		m_C2;

    public Transform C1
    {
        get { return m_C1; }
    }

    public Transform C2
    {
        get { return m_C2; }
    }
    void Awake()
	{
		m_C1 = DalnetraTool.GetChildTransform (gameObject, "C1");
		m_C2 = DalnetraTool.GetChildTransform (gameObject, "C2");
	}

	// This script relies heavily on Hierachy, when rotate or mirror or warp bezier objects, we need to adjust object's hierachy accordingly.
	// For example, we must temporarily detach control points away from the point object before rotation or scale.
	// This is essential when you scale object in only one direction, otherwise control points will be mirgrated or stnt off.
	public void Flip_X()
	{
		// Handles are detached first so that moving and rotating the point does not drag them
		// along. Each handle is then mirrored on its own in world space.
		m_C1.parent = null;
		m_C2.parent = null;

		// This mirrors across the world plane x = 0, not around the point itself. For example,
		// (3,1,0) becomes (-3,1,0).
		Vector3 _tPostion = transform.position;
		_tPostion.x = -_tPostion.x;
		transform.position = _tPostion;

		Vector3 _tForward = transform.forward;
		_tForward.x = -_tForward.x;

		Vector3 _tUp = transform.up;
		_tUp.x = -_tUp.x;

		// A mirror is not a rotation, so the rotation is rebuilt from the mirrored forward and up
		// vectors. For example, forward (1,0,1) becomes (-1,0,1).
		transform.rotation = Quaternion.LookRotation (_tForward, _tUp);

		_tPostion = m_C1.position;
		_tPostion.x = -_tPostion.x;
		m_C1.position = _tPostion;

		_tPostion = m_C2.position;
		_tPostion.x = -_tPostion.x;
		m_C2.position = _tPostion;

		// Handles are reattached only after both are placed, so they keep their mirrored world
		// positions under the new rotation.
		m_C1.parent = transform;
		m_C2.parent = transform;
	}

	public void Flip_Y()
	{
		m_C1.parent = null;
		m_C2.parent = null;

		// These are the same steps as Flip_X, mirrored across y = 0. For example, (2,5,0) becomes
		// (2,-5,0).
		Vector3 _tPostion = transform.position;
		_tPostion.y = -_tPostion.y;
		transform.position = _tPostion;

		Vector3 _tForward = transform.forward;
		_tForward.y = -_tForward.y;

		Vector3 _tUp = transform.up;
		_tUp.y = -_tUp.y;

		transform.rotation = Quaternion.LookRotation (_tForward, _tUp);

		_tPostion = m_C1.position;
		_tPostion.y = -_tPostion.y;
		m_C1.position = _tPostion;

		_tPostion = m_C2.position;
		_tPostion.y = -_tPostion.y;
		m_C2.position = _tPostion;
		
		m_C1.parent = transform;
		m_C2.parent = transform;
	}
}
