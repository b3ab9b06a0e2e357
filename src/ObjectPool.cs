/*
 * Recycles a fixed set of building parts into an endless track. Awake wraps each transform in a
 * PoolElement. PlaceNewPart takes a random free part, positions it at the running x offset and
 * re-arms it, and any parts beyond the visible count go back off-screen. A null slot in
 * internalPool marks a part in use, and usedElements keeps placed parts oldest first. Reset
 * returns every part, rebuilds the training-pickup weighting from the game week and starts a new
 * track. Power-up methods clear box tracks or turn solid colliders into triggers on the placed
 * parts, and later undo it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ObjectPool : MonoBehaviour
{
    public const float ELEMENT_Y_OFFSET = -45f;
	private const float INITIAL_ELEMENT_X_OFFSET = 45f;
	
	public Transform[] pool;
	public NextStepTrigger buildingStartTrigger;
	/// <summary>
	/// Number of parts kept placed at once; placing one more sends the oldest back off-screen.
	/// </summary>
	private int visibleElements = 3;
	
	[NonSerialized]
	public Queue<PoolElement> usedElements;
	
	[NonSerialized]
	public float nextElementPosition;

    private GameManager gm;

	/// <summary>
	/// Holds the collectible values 1 to 4 with the current week's value first; ResetElement
	/// favours index 0.
	/// </summary>
	private System.Collections.ArrayList weekAttrDistribution;

	/// <summary>
	/// Indexed like pool; a slot is null while its part is on the track and is refilled when the
	/// part returns.
	/// </summary>
	private PoolElement[] internalPool;

	// references for start building fans
	private List<FansShower> startBuildingFansShowerList;

	// keep a reference to the bridge colliders
	private List<BoxCollider> puTLBBoxColliderStore;
	/// <summary>
	/// While true, every newly placed part has its box track cleared as well.
	/// </summary>
	private bool puClearTrackActive;

	private void Awake ()
	{
		// PlaceNewPart needs a free slot after visibleElements parts are in use, so no more elements
		// than that could leave its retry loop with nothing to find.
		if(pool.Length <= visibleElements)
		{
			throw new ArgumentException("Pool must contain more elements than the number specified in Visible Elements");
		}
		
		internalPool = new PoolElement[pool.Length];
        for (int i = 0; i < pool.Length; i++)
        {
            internalPool[i] = new PoolElement(i, pool[i]);
        }
		
		usedElements = new Queue<PoolElement>();

        // topLevelBridge
        puTLBBoxColliderStore = new List<BoxCollider>();

        this.gm = GameManager.Instance;

		// store references to start building fans
		GameObject startBuilding = GameObject.Find("BuildingStart");
		if (startBuilding)
		{
			startBuildingFansShowerList = new List<FansShower>();
			
			foreach (Transform child in startBuilding.transform)
			{
				if (child.CompareTag("fan"))
				{
					startBuildingFansShowerList.Add(child.gameObject.GetComponent<FansShower>());
				}
			}
		}



	}
	
	public void PlaceNewPart()
	{
		int elementToUse;
		if (gm.GameType == GameManager.Type.Game)
		{
			// Redraws until it hits a free slot. Game mode draws from Shell's generator, which
			// Reset resets; other modes use Unity's Random.
			do
			{
				elementToUse = (int)Math.Floor(Shell.Instance.GetRandomNumber()* internalPool.Length);
			}
			while(internalPool[elementToUse] == null);
		}
		else
		{
			do
			{
				elementToUse = UnityEngine.Random.Range(0, internalPool.Length);
			}
			while(internalPool[elementToUse] == null);
		}

        
		
		PoolElement chosenElement = internalPool[elementToUse];
		
		// Emptying the slot keeps later draws from picking a part that is already on the track.
		internalPool[elementToUse] = null;
		
		usedElements.Enqueue(chosenElement);
		chosenElement.pTransform.position = new Vector3(nextElementPosition, ELEMENT_Y_OFFSET, 0f);
        
        // The next x advances by the building's size class. For example, sizeType 2 gives
        // 2*4.75+9.5 = 19, so a part at 45 puts the next one at 64.
        nextElementPosition += (int)chosenElement.building.sizeType*4.75f + 9.5f;
        // Re-arms the part's end trigger, which latched the last time this part was used.
        chosenElement.nextStepTrigger.Reactivate();

		if (gm.GameType == GameManager.Type.Game)
		{
            foreach(TimePickup pickup in chosenElement.timePickups)
            {
				pickup.Activate();
            }
		}

        if (puClearTrackActive)
        {
            foreach (BoxScript boxScript in chosenElement.boxScripts)
            {
                boxScript.ClearTrack();
            }
        }

        // Trimming runs after enqueueing, so with three visible parts the fourth placement returns
        // the oldest, never the part just placed.
        while(usedElements.Count > visibleElements)
        {
            PoolElement removedElement = usedElements.Dequeue();
            if(removedElement != null)
            {
                // Parked at y 1000, away from the track, before its pickups and boxes are reset
                // and its slot is refilled.
                removedElement.pTransform.position = new Vector3(0, 1000, 0);
                ResetElement(removedElement);
                internalPool[removedElement.internalPoolIndex] = removedElement;
            }
        }
	}
	
	public void Reset()
	{
        Shell.Instance.ResetRandomNumberGen();

        // Reset pu variables
        puClearTrackActive = false;

        // The weighting follows the week stored by the week check, which may run after Awake.
		this.weekAttrDistribution = new System.Collections.ArrayList();
		// The C# remainder keeps the sign, so the loop maps a negative week into 0 to 3; for
		// example, week -1 gives -1, then 3.
		int currIndex = Settings.Instance.CurrentGameWeek % 4;
		while(currIndex < 0)
		{
			currIndex += 4;
		}
		
		// Example: week 6 gives index 2, so the list becomes [3, 1, 2, 4].
		for(int i = 0; i < 4; i++)
		{
			if(i == currIndex)
			{
				this.weekAttrDistribution.Insert(0, i+1);
			}
			else
			{
				this.weekAttrDistribution.Add(i+1);
			}
		}


		// Every placed part goes back to its slot first, so the loop below finds no null entries
		// to dereference.
		while (usedElements.Count > 0) 
		{
			PoolElement removedElement = usedElements.Dequeue();
			if(removedElement != null)
			{
				internalPool[removedElement.internalPoolIndex] = removedElement;
			}
		}
		
		usedElements.Clear();
		for (int i = 0; i < internalPool.Length; i++) 
		{
            internalPool[i].pTransform.position = new Vector3(0, 1000, 0);
            this.ResetElement(internalPool[i]);
		}
		
		buildingStartTrigger.Reactivate();
		nextElementPosition = INITIAL_ELEMENT_X_OFFSET;
		
		if(gm.GameType != GameManager.Type.Tutorial)
		{
			// do not populate pool in tutorial level
			PlaceNewPart();
		}

        // Restores any colliders still switched to triggers by a bridge power-up.
        ExitTopLevelBridge();
	}

    private void ResetElement(PoolElement e)
    {
        // Pickups and fans are reset in a normal game and disabled otherwise; training pickups do
        // the opposite.
        bool shouldBeActive = gm.GameType == GameManager.Type.Game;

        foreach (TimePickup pickup in e.timePickups)
        {
			if(shouldBeActive)
			{
				pickup.Reset();
			}
			else
			{
				pickup.Disable();
			}
        }

        foreach(DopePickup pickup in e.dopePickups)
        {
			if(shouldBeActive)
			{
				pickup.Reset();
			}
			else
			{
				pickup.Disable();
			}
        }

        foreach (TrainingPickup pickup in e.trainingPickups)
		{	
			if(shouldBeActive)
			{
				pickup.Disable();
			}
			else
			{
				// Range(0, 10) gives 0 to 9, so values below 7 pick the week's collectible 70% of
				// the time. Otherwise Range(1, 4) picks one of the other three entries evenly.
				int prob = UnityEngine.Random.Range(0, 10);
				if(prob<7)
				{
					pickup.Type = (TrainingPickup.Collectible)(int)weekAttrDistribution[0];
				}
				else
				{
					int index = UnityEngine.Random.Range(1, 4);
					pickup.Type = (TrainingPickup.Collectible)(int)weekAttrDistribution[index];
				}
				pickup.Reset();
			}
        }
        
        foreach (FansShower fansShower in e.fansShower)
        {
			if(shouldBeActive)
			{
            	fansShower.Reset();
			}
			else
			{
            	fansShower.Disable();
			}

         }

		// Outside a normal game, the fans on the start building are hidden too.
		if(!shouldBeActive)
		{
			// disable start building fans
			foreach(FansShower fansShower in startBuildingFansShowerList)
			{
				fansShower.Disable();
			}
		}

        // Boxes are reset in every mode.
        foreach(BoxScript boxScript in e.boxScripts)
        {
            boxScript.Reset();
        }

    }

    public void PUStartClearTrack()
    {
        this.puClearTrackActive = true;
        this.ClearCurrentElementsTrack();
    }

    public void PUEndClearTrack()
    {
        this.puClearTrackActive = false;
        this.UnclearOffscreenElementsTrack();
    }

    private void ClearCurrentElementsTrack()
    {
        foreach(PoolElement p in usedElements)
        {
            foreach (BoxScript boxScript in p.boxScripts)
            {
                boxScript.ClearTrack();
            }
        }
    }

    /// <summary>
    /// Only boxes the camera can't see are restored, so boxes currently on screen stay cleared.
    /// </summary>
    private void UnclearOffscreenElementsTrack()
    {
        foreach (PoolElement p in usedElements)
        {
            foreach (BoxScript boxScript in p.boxScripts)
            {
                if (!boxScript.IsBoxVisibleToCam)
                {
                    boxScript.Reset();
                }
            }
        }
    }

    /// <summary>
    /// Turns each solid box collider in the placed parts into a trigger and records it, so
    /// ExitTopLevelBridge restores only those. Colliders that were already triggers are left alone,
    /// and parts placed later are not affected.
    /// </summary>
    public void EnterTopLevelBridge()
    {
        this.puTLBBoxColliderStore.Clear();
        foreach (PoolElement p in usedElements)
        {
            BoxCollider[] colliders = p.pTransform.GetComponentsInChildren<BoxCollider>();
            foreach (BoxCollider c in colliders)
            {
                if (!c.isTrigger)
                {
                    this.puTLBBoxColliderStore.Add(c);
                    c.isTrigger = true;
                }
            }
        }
    }

    public void ExitTopLevelBridge()
    {
        foreach (BoxCollider c in puTLBBoxColliderStore)
        {
            c.isTrigger = false;
        }
        this.puTLBBoxColliderStore.Clear();
    }
}

/// <summary>
/// Caches a pool part's transform, building and child components once at construction, so placing
/// and resetting don't search the hierarchy again. The part needs a child named NextStep that
/// carries a NextStepTrigger.
/// </summary>
public class PoolElement {

	private int _internalPoolIndex;
	private Transform _pTransform;
	private Building _building;
	private NextStepTrigger _nextStepTrigger;
	private TimePickup[] _timePickups;
    private DopePickup[] _dopePickups;
	private TrainingPickup[] _trainingPickups;
	private FansShower[] _fansShower;
    private BoxScript[] _boxScripts;

	public PoolElement(int i, Transform t)
	{
		// The index lets a returned part go back into its own internalPool slot.
		this._internalPoolIndex = i;
		this._pTransform = t;
		this._building = _pTransform.GetComponent<Building>();
		this._nextStepTrigger = this._pTransform.Find("NextStep").GetComponent("NextStepTrigger") as NextStepTrigger;
		this._timePickups = this._pTransform.GetComponentsInChildren<TimePickup>();
        this._dopePickups = this._pTransform.GetComponentsInChildren<DopePickup>();
		this._trainingPickups = this._pTransform.GetComponentsInChildren<TrainingPickup>();
		this._fansShower = this._pTransform.GetComponentsInChildren<FansShower>();
        this._boxScripts = this._pTransform.GetComponentsInChildren<BoxScript>();
	}
	
	public int internalPoolIndex
	{
		get
		{
			return this._internalPoolIndex;
		}
	}
	
	public Transform pTransform
	{
		get
		{
			return this._pTransform;
		}
	}
	
	public Building building
	{
		get
		{
			return this._building;
		}
	}
	
	public NextStepTrigger nextStepTrigger
	{
		get
		{
			return this._nextStepTrigger;
		}
	}
	
	public TimePickup[] timePickups
	{
		get
		{
			return this._timePickups;
		}
	}

    public DopePickup[] dopePickups
    {
        get
        {
            return this._dopePickups;
        }
    }

	public TrainingPickup[] trainingPickups
	{
		get
		{
			return this._trainingPickups;
		}
	}
	
	public FansShower[] fansShower
	{
		get
		{
			return this._fansShower;
		}
	}

    public BoxScript[] boxScripts
    {
        get
        {
            return this._boxScripts;
        }
    }
}
