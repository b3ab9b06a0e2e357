/*
 * Consumable power-up using its own translation prefix and triggered by two questions.
 */
namespace PowerUp
{
	public class PUClearTrack : GenericPowerUp
	{
		public PUClearTrack() : base()
		{
		}
		
		protected override void init()
		{
			translationPrefix = "PU_CLEARTRACK";
			_numTriggerQuestions = 2;
			_consumable = true;
			base.init();
		}
	}
}
