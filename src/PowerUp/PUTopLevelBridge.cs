/*
 * Consumable power-up using the top-level-bridge translation prefix, triggered by six questions.
 */
using UnityEngine;

namespace PowerUp
{
	public class PUTopLevelBridge : GenericPowerUp
	{
		public PUTopLevelBridge() : base()
		{
		}
		
		protected override void init()
		{
			translationPrefix = "PU_TOPLEVELBRIDGE";
			_numTriggerQuestions = 6;
			_consumable = true;
			base.init();
		}
	}
}
