// Stand-in for JsonFx.Json's JsonReader (JsonFx, not available for .NET 10): it hands the JSON on
// to the NuGet package Newtonsoft.Json, which maps public fields and properties as JsonFx does.
namespace JsonFx.Json
{
	public class JsonReader
	{
		public static T Deserialize<T>(string value)
		{
			return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(value);
		}
	}
}
