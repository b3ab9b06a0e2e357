/*
 * Trigger on a track part that requests the next part once per activation. It asks the object
 * pool, or, when marked as a tutorial trigger, the tutorial pool by name. Both pools are looked up
 * on the grandparent transform.
 */
using UnityEngine;

public class NextStepTrigger : MonoBehaviour
{
    private ObjectPool pool;
    private TutorialPool tutpool;
    private bool activated;
    public bool isTutorialtrigger;
    public string tutorialtriggername;

	private void Start ()
	{
		pool = gameObject.transform.parent.parent.GetComponent<ObjectPool>();
        tutpool = gameObject.transform.parent.parent.GetComponent<TutorialPool>();
    }

    public void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.tag == "Player" || other.gameObject.tag == "AutoMovingPlayer")
        {
            // The latch stops repeated entries from placing extra parts. The pool calls Reactivate
            // when this part is placed again.
            if(! activated)
            {
                if(!isTutorialtrigger)
                {
                 pool.PlaceNewPart();
                }
                else
                {
                    tutpool.placeNextPart(tutorialtriggername);
                }
                activated = true;
            }    
        }
    }

    public void Reactivate()
    {
        activated = false;
    }
}
