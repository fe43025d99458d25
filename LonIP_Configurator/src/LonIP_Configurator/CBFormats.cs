/*
 * Holds two public string constants that other code refers to by name.
 */
namespace LonIP_Configurator {
  public class CBFormats {
    public const string CF_LONIP = "CF_LONIP_LANVEREX";
    public const string CF_LONINTERNAL = "CF_LON_INTERNAL";
	}
}
