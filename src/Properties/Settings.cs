using System.Configuration;

namespace _52Pickup.Properties
{
	/// <summary>
	/// The program's settings. ServerRoot is the root address of the game's server scripts; its
	/// default is the address the game ships with, and the exe's config file may point it
	/// elsewhere.
	/// </summary>
	internal sealed class Settings : ApplicationSettingsBase
	{
		private static Settings defaultInstance = (Settings)Synchronized(new Settings());

		public static Settings Default
		{
			get { return defaultInstance; }
		}

		[ApplicationScopedSetting]
		[DefaultSettingValue("http://scores.example/cgi-bin/52Pickup")]
		public string ServerRoot
		{
			get { return (string)this["ServerRoot"]; }
		}
	}
}
