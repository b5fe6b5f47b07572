using Newtonsoft.Json;
using Pflanzenbau.Data;
using Xunit;

namespace Tests
{
	public class DataJsonTests
	{
		[Fact]
		public void ManagementDataRoundTrips()
		{
			var data = new ManagementData();
			var json = JsonConvert.SerializeObject(data);
			Assert.NotNull(JsonConvert.DeserializeObject<ManagementData>(json));
		}
	}
}
