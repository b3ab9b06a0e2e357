namespace PowerUp
{
	/// <summary>
	/// Generic power up.
	/// </summary>
	public class GenericPowerUp : IPowerUp
	{
		#region protected variables
		
		/// <summary>
		/// Consumable power-ups vanish from the inventory when used.
		/// </summary>
		protected bool _consumable = false;	//if this is true, the power up will vanish from the inventory when used..
		
		#endregion
		
		#region private variables
		
		private string _puName;
		private string _puDescription;
		
		#endregion
		
		protected string translationPrefix = "PU_NOTSET";
		
		/// <summary>
		/// int.MaxValue means no question count is set; subclasses set it in init.
		/// </summary>
		protected int _numTriggerQuestions = int.MaxValue;	//defines how many questions are used to trigger the power up
		
		/// <summary>
		/// init is virtual and runs from the base constructor, so overrides run before derived
		/// constructor bodies and cannot rely on their field initialisers.
		/// </summary>
		public GenericPowerUp()
		{
			init();
		}
		
		protected virtual void init()
		{
			
		}
		
		#region Interface Functions
		
		public string PuName {
			get {
				if(_puName == null)
				{
					// Localised once and cached; the prefix serves as the fallback text.
					_puName = Localization.LocalizationManager.getLocalizedString(translationPrefix + "_Name", translationPrefix);
				}
				return this._puName;
			}
		}
		
		public string PuDescription
		{
			get
			{
				if(_puDescription == null)
				{
					// The trigger question count is passed in for the description text.
					_puDescription = Localization.LocalizationManager.getLocalizedString(translationPrefix + "_Desc", _numTriggerQuestions.ToString());
				}
				return this._puDescription;
			}
		}
		
		public bool IsConsumable {
			get {
				return _consumable;
			}
		}
		
		public int NumTriggerQuestions {
			get {
				return _numTriggerQuestions;
			}
		}
		
		
		public virtual void Apply (params object[] list)
		{
		}
		
		#endregion

	}
}
