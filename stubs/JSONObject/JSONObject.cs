// Stand-in for the JSONObject library (the small Unity JSON class the game's scripts use), written from
// its callers in src/ (NetworkUtility): build a tree, print it as JSON, parse JSON into a tree.
// Parsing is handed to System.Text.Json; a string that is not valid JSON gives a NULL-type object
// instead of throwing, so callers can check `type` afterwards.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

public class JSONObject
{
	public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

	public Type type = Type.NULL;
	// Children of an ARRAY or OBJECT; for an OBJECT, keys[i] names list[i].
	public List<JSONObject> list = new List<JSONObject>();
	private List<string> keys = new List<string>();
	public string str;
	public double n;
	public bool b;

	public JSONObject(Type t)
	{
		type = t;
	}

	// Parses str; anything that is not a single valid JSON value leaves a NULL object.
	public JSONObject(string str)
	{
		if (string.IsNullOrEmpty(str))
			return;
		try
		{
			using (JsonDocument doc = JsonDocument.Parse(str))
				Fill(doc.RootElement);
		}
		catch (Exception e) when (e is JsonException || e is ArgumentException || e is FormatException)
		{
			type = Type.NULL;
			list.Clear();
			keys.Clear();
			this.str = null;
			n = 0;
			b = false;
		}
	}

	private void Fill(JsonElement e)
	{
		switch (e.ValueKind)
		{
			case JsonValueKind.Object:
				type = Type.OBJECT;
				foreach (JsonProperty p in e.EnumerateObject())
				{
					JSONObject child = new JSONObject(Type.NULL);
					child.Fill(p.Value);
					keys.Add(p.Name);
					list.Add(child);
				}
				break;
			case JsonValueKind.Array:
				type = Type.ARRAY;
				foreach (JsonElement item in e.EnumerateArray())
				{
					JSONObject child = new JSONObject(Type.NULL);
					child.Fill(item);
					list.Add(child);
				}
				break;
			case JsonValueKind.String:
				type = Type.STRING;
				str = e.GetString();
				break;
			case JsonValueKind.Number:
				type = Type.NUMBER;
				n = double.Parse(e.GetRawText(), NumberStyles.Float, CultureInfo.InvariantCulture);
				break;
			case JsonValueKind.True:
			case JsonValueKind.False:
				type = Type.BOOL;
				b = e.ValueKind == JsonValueKind.True;
				break;
			default:
				type = Type.NULL;
				break;
		}
	}

	// Appends an element; a NULL object becomes an ARRAY.
	public void Add(JSONObject obj)
	{
		if (type == Type.NULL)
			type = Type.ARRAY;
		list.Add(obj);
	}

	public void AddField(string name, string val)
	{
		JSONObject child = new JSONObject(val == null ? Type.NULL : Type.STRING);
		child.str = val;
		AddField(name, child);
	}

	public void AddField(string name, int val)
	{
		JSONObject child = new JSONObject(Type.NUMBER);
		child.n = val;
		AddField(name, child);
	}

	// Adds a named field; a NULL object becomes an OBJECT.
	public void AddField(string name, JSONObject obj)
	{
		if (type == Type.NULL)
			type = Type.OBJECT;
		keys.Add(name);
		list.Add(obj ?? new JSONObject(Type.NULL));
	}

	// The first field of that name, or null when there is none or this is not an OBJECT.
	public JSONObject GetField(string name)
	{
		if (type != Type.OBJECT)
			return null;
		int i = keys.IndexOf(name);
		return i < 0 ? null : list[i];
	}

	// Compact JSON text of this object.
	public string print()
	{
		JsonWriterOptions options = new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
		using (MemoryStream ms = new MemoryStream())
		{
			using (Utf8JsonWriter w = new Utf8JsonWriter(ms, options))
				Write(w);
			return Encoding.UTF8.GetString(ms.ToArray());
		}
	}

	public override string ToString()
	{
		return print();
	}

	private void Write(Utf8JsonWriter w)
	{
		switch (type)
		{
			case Type.OBJECT:
				w.WriteStartObject();
				for (int i = 0; i < list.Count; i++)
				{
					w.WritePropertyName(i < keys.Count && keys[i] != null ? keys[i] : string.Empty);
					(list[i] ?? new JSONObject(Type.NULL)).Write(w);
				}
				w.WriteEndObject();
				break;
			case Type.ARRAY:
				w.WriteStartArray();
				foreach (JSONObject child in list)
					(child ?? new JSONObject(Type.NULL)).Write(w);
				w.WriteEndArray();
				break;
			case Type.STRING:
				if (str == null)
					w.WriteNullValue();
				else
					w.WriteStringValue(str);
				break;
			case Type.NUMBER:
				if (double.IsNaN(n) || double.IsInfinity(n))
					w.WriteNullValue();
				else if (Math.Floor(n) == n && Math.Abs(n) < 9.2e18)
					w.WriteNumberValue((long)n);
				else
					w.WriteNumberValue(n);
				break;
			case Type.BOOL:
				w.WriteBooleanValue(b);
				break;
			default:
				w.WriteNullValue();
				break;
		}
	}
}
