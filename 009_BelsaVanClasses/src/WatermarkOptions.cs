/*
 * Watermark appearance for an account: font size, hex color string, position, transparency
 * percentage and type; the percentage and color are a plain int and string with no checks in this
 * class.
 */
using Newtonsoft.Json;
using BelsaVan.Enums;

namespace BelsaVan.Classes
{
	public class WatermarkOptions
	{
		[JsonProperty("fontSize")]
		public int FontSize { get; set; }

		[JsonProperty("hexColorCode")]
		public string HexColorCode { get; set; }

		[JsonProperty("position")]
		public WatermarkPositionEnum Position { get; set; }

		[JsonProperty("transparencyPercentage")]
		public int TransparencyPercentage { get; set; }

		[JsonProperty("type")]
		public WatermarkTypeEnum Type { get; set; }

		[JsonProperty("accountID")]
		public int AccountID { get; set; }
	}
}
