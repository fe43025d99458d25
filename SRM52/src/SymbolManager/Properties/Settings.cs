namespace ElveRo.PG5.SymbolManager.Properties
{
	/// <summary>
	/// The settings of the symbol manager: the help file of its dialogs.
	/// </summary>
	internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
	{
		private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

		public static Settings Default
		{
			get { return defaultInstance; }
		}

		[global::System.Configuration.ApplicationScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("SymbolEditor.chm")]
		public string HelpFile
		{
			get { return ((string)(this["HelpFile"])); }
		}
	}
}
