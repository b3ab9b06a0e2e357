using UnityEngine;

namespace PowerUp
{
	/// <summary>
	/// PU: lead.
	/// player should have a lead over his opponent. The player will get a head start.
	/// </summary>
	public class PULead : GenericPowerUp
	{
		public PULead() : base()
		{
		}
		
		protected override void init()
		{
			translationPrefix = "PU_LEAD";
			_numTriggerQuestions = 8;
			// Each override sets its fields before calling base.init.
			base.init();
		}
		
		public override void Apply (params object[] list)
		{
			GameManager gm = (GameManager)list[0];
			Player player = (Player)list[1];
			// Moves the runner 40 units ahead and into the z = 0 lane, then updates the camera and
			// distance at once; list must hold the GameManager then the Player.
			player.transform.position = new Vector3(player.transform.position.x+40f, player.transform.position.y, 0f);
			player.thecamera.DoCameraUpdate();
			((Game)gm.Game).UpdateDistance();
		}
	}
}
