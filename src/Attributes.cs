/*
 * Holds five character stats as floats and lets other code watch them through UpdateEvent. A new
 * instance starts with speed, reaction, stamina and agility at 3 and education at 1, or copies
 * another instance. Each property setter stores a value only if it lies from 1 to 9 and then
 * raises the event. Serialize and Deserialize turn the five values into an ampersand-joined string
 * and back, in the order speed, reaction, stamina, agility, education.
 */
using System;
using CydaNix;

/// <summary>
/// Attributes represent the user's character.
/// </summary>
[Serializable]
public class Attributes {
	
	private float _speed;
	private float _reaction;
	private float _agility;
	private float _education;
	private float _stamina;
	
	/// <summary>
	/// Raised after every accepted property set, even when the value did not change, with this
	/// instance as sender and null event data.
	/// </summary>
	public event EventHandler UpdateEvent;
	
	public Attributes() {
		_speed = 3;
		_reaction = 3;
		_stamina = 3;
		_agility = 3;
		_education = 1;
	} // Attributes
	
	/// <summary>
	/// Copies straight into the fields, so no UpdateEvent fires; a null argument throws when the
	/// first getter is read.
	/// </summary>
	public Attributes(Attributes initAttributes) {
		_speed = initAttributes.Speed;
		_reaction = initAttributes.Reaction;
		_stamina = initAttributes.Stamina;
		_agility = initAttributes.Agility;
		_education = initAttributes.Education;
	} // Attributes

	#region COPY & PASTE

	/// <summary>
	/// Serialize this object to string
	/// </summary>
	public string Serialize() {	
		return _speed.ToString() + "&" + _reaction.ToString() + "&" 
				+ _stamina.ToString() + "&" + _agility.ToString() + "&" + _education.ToString();
	} // Serialize

	/// <summary>
	/// Deserialize this object from string
	/// </summary>
	public void Deserialize(string data) {
		// Reads the first five parts by position and writes the fields directly, bypassing the 1
		// to 9 check and the event; fewer than five parts throw IndexOutOfRangeException.
		string[] items = data.Split('&');
		_speed 		= float.Parse(items[0]);
		_reaction 	= float.Parse(items[1]);
		_stamina 	= float.Parse(items[2]);
		_agility 	= float.Parse(items[3]);
		_education	= float.Parse(items[4]);
	} // Deserialize

	private void Reset() {
		
	} // Reset


	#endregion
	
	/// <summary>
	/// Setting Agility to 12 leaves the stored value as it was and raises no event, while 5.5 is
	/// stored and raises it; the other four properties behave the same.
	/// </summary>
	public float Agility {
		get { return _agility; }
		set { 
			if (value >= 1f && value <= 9f) {
				_agility = Limit(value); 
				if (UpdateEvent != null) {
					UpdateEvent(this, null); 
				}
			}
		}
	} // Agility
	
	public float Education { 
		get { return _education; }
		set { 
			if (value >= 1f && value <= 9f) {
				_education = Limit(value);
				if (UpdateEvent != null) {
					UpdateEvent(this, null); 
				}
			}
		}
	} // Education
	
	public float Reaction { 
		get { return _reaction; }
		set { 
			if (value >= 1f && value <= 9f) {
				_reaction = Limit(value);
				if (UpdateEvent != null) {
					UpdateEvent(this, null); 
				}
			}
		}
	} // Reaction
	
	public float Speed { 
		get { return _speed; }
		set { 
			if (value >= 1f && value <= 9f) {
				_speed = Limit(value);
				if (UpdateEvent != null) {
					UpdateEvent(this, null); 
				}
			}
		}
	} // Speed
	
	public float Stamina { 
		get { return _stamina; }
		set { 
			if (value >= 1f && value <= 9f) {
				_stamina = Limit(value);
				if (UpdateEvent != null) {
					UpdateEvent(this, null); 
				}
			}
		}
	} // Stamina	

	/// <summary>
	/// Clamps to the range 1 to 9: 0.5 gives 1, 12 gives 9 and 4 stays 4.
	/// </summary>
	private float Limit(float val) {
		if (val.CompareTo(1f)==-1)
			return 1f;

		if (val.CompareTo(9f)==1)
			return 9f;

		return val;
	} // Limit
}
