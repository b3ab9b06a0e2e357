/*
 * Keeps the power-up inventory and a randomly pre-picked power-up that is awarded next.
 * EarnedPowerup adds that pick, shows an alert for it and picks again; SelectPU marks an owned
 * power-up by exact type, and GetSelectedPU hands it out, removing it from the inventory and
 * clearing the selection.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PowerUp
{
	public class PUAutodashBoost : GenericPowerUp
	{
		public PUAutodashBoost() : base()
		{
		}
		
		protected override void init()
		{
			
			translationPrefix = "PU_AUTODASH";
			_numTriggerQuestions = 4;
			base.init();
		}
	}
	
	
	public class PUManager : MonoBehaviour
	{
		private IPowerUp _puEarnStorage;
		private static PUManager _instance;
		private List<IPowerUp> _inventory;
		private IPowerUp selectedPU;
		
		/// <summary>
		/// Fixed instances: earning the same kind twice adds the same object twice, and each Remove
		/// takes out one occurrence.
		/// </summary>
		private IPowerUp[] availablePowerups = new IPowerUp[]{
			new PULead(),
			new PUClearTrack(),
			new PUTopLevelBridge(),
			new PUAutodashBoost(),
		};
		
		private System.Random rnd = new System.Random();
		
		public PUManager()
		{		
		}		
		
		private void Awake () {
			_instance = this;
			_inventory = new List<IPowerUp>();
			selectedPU=null;
			LoadRandomPUToEarn();
		}
		
		private void LoadRandomPUToEarn()
		{
			// Next with the array length gives an index from 0 to 3.
			int selectedId = rnd.Next(availablePowerups.Length);
			_puEarnStorage = availablePowerups[selectedId];
		}
		
		#region Logic
		
		public void EarnedPowerup()
		{
			AddPowerup(_puEarnStorage);
			string headline		= Localization.LocalizationManager.getLocalizedString("ALERT_NEW_PU_EARNED_L1");
			string description	= Localization.LocalizationManager.getLocalizedString("ALERT_NEW_PU_EARNED_L2");
			AlertGeneric alert	= GameObject.Find("Alert_Generic").GetComponent<AlertGeneric>();
			// The alert shows the just-added power-up before LoadRandomPUToEarn replaces the pick.
			alert.Show(headline, description, _puEarnStorage);
			
			LoadRandomPUToEarn();
		}
		
		private void AddPowerup(IPowerUp pu)
		{
			_inventory.Add(pu);
		}
		
		public void CHEAT_ADD_PU(IPowerUp pu)
		{
			AddPowerup(pu);
		}
		
		/// <summary>
		/// Selects the PU. Result is in selectedPU.
		/// </summary>
		public bool SelectPU(Type puType)
		{
			try
			{
				selectedPU = _inventory.Find(delegate(IPowerUp e)
				{
	    			// Matches the exact runtime type only, not subclasses; Find returns the first
	    			// match or null.
	    			return e.GetType() == puType;
				});
			
				return selectedPU != null;
			}
			catch(Exception)
			{
				Debug.LogWarning("Somthing went wrong creating the PU");
			}
			return false;
		}
		
		public void ClearSelectedPU()
		{
			selectedPU=null;
		}
		
		public IPowerUp GetSelectedPU()
		{
			if(selectedPU == null)
			{
				return null;
			}
			
			// Handing out consumes it, so a second call returns null until SelectPU succeeds
			// again.
			return UseSelectedPUInGame();	//get the power up ;)
		}
		
		private IPowerUp UseSelectedPUInGame()
		{
			IPowerUp tmpSelectedPU = selectedPU;
			_inventory.Remove(selectedPU);			//remove the power up
			
			ClearSelectedPU();
			return tmpSelectedPU;
		}
		
		#endregion
		
		#region Getter & Setter
		
		public bool HasPUAvailable
		{
			get
			{
				return _inventory.Count > 0;
			}
		}
		
		public static PUManager Instance
		{
			get
			{
				return _instance;
			}
		}
		
		public System.Collections.Generic.List<IPowerUp> Inventory {
			get {
				return _inventory;
			}
		}

		public IPowerUp PuEarnStorage {
			get {
				return _puEarnStorage;
			}
		}
		
		#endregion
	}
}
