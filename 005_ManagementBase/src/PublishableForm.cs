using System;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using BrabeTia.InputForm;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PerpetualEngine.Storage;

namespace ManagementBase
{
	/// <summary>
	/// A finished documentation: a read-only form of its rows plus the documentation as JSON (Content),
	/// queued in FinishedDocumentations until the backend's publisher has sent it.
	/// </summary>
	[Serializable]
	[JsonConverter(typeof(PublishableFormConverter))]
	public class PublishableForm : Form, IPublishableItem, IIdentifiable
	{
		/// Used when a stored form is read back (see PublishableFormConverter).
		protected PublishableForm()
		{
		}

		public PublishableForm(string title, object content, string subtitle) : base(title)
		{
			Id = Guid.NewGuid().ToString();
			Content = JsonConvert.SerializeObject(content);
			ContentType = content?.GetType().Name;
			Subtitle = subtitle;
			Summary = subtitle;
			CreatedAt = DateTime.Now;
		}

		public string Id { get; set; }
		public string Subtitle { get; set; }
		public string Content { get; set; }
		public string ContentType { get; set; }
		public DateTime CreatedAt { get; set; }
		public bool IsPublished { get; set; }
		public DateTime LastFaildPublishing { get; set; }
		public bool ProblemsDuringPublishing { get; set; }
	}

	/// <summary>
	/// Stores a PublishableForm (or subclass) as its data, the extra properties of the subclass and its
	/// rows (name and summary; a headline as name only), and builds it back without the subclass's
	/// constructor, which needs the documentation form it was made from.
	/// </summary>
	public class PublishableFormConverter : JsonConverter
	{
		static readonly ConstructorInfo restore = typeof(PublishableForm).GetConstructor(BindingFlags.Instance | BindingFlags.NonPublic, null, Type.EmptyTypes, null);

		public override bool CanConvert(Type objectType) => typeof(PublishableForm).IsAssignableFrom(objectType);

		static PropertyInfo[] DataProperties(Type type) => type.GetProperties(BindingFlags.Instance | BindingFlags.Public)
			.Where(p => p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0
				&& typeof(PublishableForm).IsAssignableFrom(p.DeclaringType))
			.ToArray();

		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			var form = (PublishableForm)value;
			var type = form.GetType();
			var json = new JObject
			{
				["Type"] = type.FullName + ", " + type.Assembly.GetName().Name,
				["Name"] = form.Name,
				["Summary"] = form.Summary,
			};
			foreach (var p in DataProperties(type))
				json[p.Name] = p.GetValue(form) == null ? JValue.CreateNull() : JToken.FromObject(p.GetValue(form));
			json["Rows"] = new JArray(form.Items.Select(i => i is HeadlineItem
				? new JArray(i.Name)
				: new JArray(i.Name, i.Summary ?? i.ValueText)));
			json.WriteTo(writer);
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			if (reader.TokenType == JsonToken.Null)
				return null;
			var json = JObject.Load(reader);
			var type = Type.GetType((string)json["Type"]) ?? objectType;
			var form = (PublishableForm)RuntimeHelpers.GetUninitializedObject(type);
			restore.Invoke(form, null);
			form.Name = (string)json["Name"];
			foreach (var p in DataProperties(type))
				if (json[p.Name] != null)
					p.SetValue(form, json[p.Name].ToObject(p.PropertyType));
			foreach (JArray row in json["Rows"] ?? new JArray())
			{
				if (row.Count == 1)
					form.AddHeadline((string)row[0]);
				else
					form.Add(new LabelItem((string)row[0], (string)row[1]) { LongSummary = true });
			}
			form.Summary = (string)json["Summary"];
			return form;
		}
	}
}
