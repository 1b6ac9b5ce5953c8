namespace TellaDor.Services.EnvironmentService
{
	/// <summary>
	/// The values an environment configuration is made of.
	/// </summary>
	public static class EnvironmentParams
	{
		public enum TDaytime
		{
			Day,
			Dusk,
			Night
		}

		public enum TWeather
		{
			SUNNY,
			CLOUDY,
			RAINY,
			SNOWY,
			FOGGY
		}

		public enum TIntensity
		{
			NONE,
			LOW,
			MEDIUM,
			HIGH
		}

		/// <summary>
		/// The conditions of an environment that can be switched on and off, one per modifier
		/// manager.
		/// </summary>
		public enum TModifiers
		{
			DAYTIME,
			SUNNY,
			CLOUDY,
			AQUAPLANING,
			DEGRADED_ASPHALT,
			FOG,
			HAIL,
			ICY,
			OIL,
			RAINY,
			SNOW,
			WIND,
			ICY_ADHERENCE
		}
	}
}
