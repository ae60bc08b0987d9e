using Newtonsoft.Json;
using System.IO;


namespace SSMS.Schema
{
	/// <summary>
	/// The class constraint makes default(T) null in Deserialise.
	/// </summary>
	public static class JsonSerialisationHelper<T> where T : class
	{
		/// <summary>
		/// Serialises an object to JSON.
		/// </summary>
		/// <remarks>Returns an empty string if <paramref name="obj" /> is <see langword="null" />.</remarks>
		public static string Serialise(T obj)
		{
			if (obj == null)
			{
				// Deserialise maps an empty string back to null, so a null object round-trips as
				// null.
				return string.Empty;
			}

			var serializerSettings = new JsonSerializerSettings();
			// Output is indented for readability and does not need to be compact.
			serializerSettings.Formatting = Formatting.Indented;

			using (var sw = new StringWriter())
			{
				return JsonConvert.SerializeObject(obj, serializerSettings);
			}
		}


		/// <summary>
		/// Deserialises a JSON object.
		/// </summary>
		/// <returns>A <typeparamref name="T" /> object.</returns>
		/// <remarks>Returns <see langword="null" /> if <paramref name="objJson" /> is <see langword="null" /> or empty.</remarks>
		public static T Deserialise(string objJson)
		{
			if (string.IsNullOrEmpty(objJson))
			{
				return default(T);
			}

			try
			{
				return JsonConvert.DeserializeObject<T>(objJson);
			}
			catch
			{
				throw;
			}
		}
	}
}
