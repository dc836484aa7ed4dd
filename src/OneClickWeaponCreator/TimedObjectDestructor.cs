/*
 * Destroys its GameObject m_TimeOut seconds after Awake, optionally detaching its children first
 * so they survive it.
 */
using UnityEngine;


namespace RALNEVAN.OneClickWeaponCreator
{
    public class TimedObjectDestructor : MonoBehaviour
    {  	
	    [SerializeField] private bool m_DetachChildren;
 	    [SerializeField] private float m_TimeOut              = 1.0f;
	
	    void Awake()
	    {		
		    Invoke("DestroyNow", m_TimeOut);
	    }

	    void DestroyNow()
	    {
		    if (m_DetachChildren) { transform.DetachChildren(); }
		    DestroyObject(gameObject);			
	    }
    }
}
