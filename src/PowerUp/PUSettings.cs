namespace PowerUp
{
	public sealed class PUSettings
	{
		public const int CLEAR_TRACK_TIME = 20;
		public const int LEAD_METERS = 300;
		
		/// One boost after X meters
		public const int AUTO_DASH_BOOST_TRIGGER = 500;
		public const int AUTO_DASH_BOOST_METERS = 250;
	}
}
