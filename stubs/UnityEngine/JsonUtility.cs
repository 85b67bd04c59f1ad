// Stand-in for Unity's JsonUtility (the engine is not here): Unity's field rules (public or [SerializeField], nested [Serializable], arrays, List<T>, enums as numbers) over System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
	public static class JsonUtility
	{
		public static string ToJson(object obj)
		{
			if (obj == null) return "";
			MemoryStream ms = new MemoryStream();
			using (Utf8JsonWriter w = new Utf8JsonWriter(ms, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
				WriteObject(w, obj, obj.GetType());
			return Encoding.UTF8.GetString(ms.ToArray());
		}

		public static T FromJson<T>(string json)
		{
			if (string.IsNullOrEmpty(json)) return default(T);
			using (JsonDocument doc = JsonDocument.Parse(json))
			{
				object o = Activator.CreateInstance(typeof(T), true);
				ReadObject(doc.RootElement, ref o, typeof(T));
				return (T)o;
			}
		}

		static List<FieldInfo> Fields(Type t)
		{
			List<FieldInfo> list = new List<FieldInfo>();
			if (t.BaseType != null && t.BaseType != typeof(object) && t.BaseType != typeof(ValueType))
				list.AddRange(Fields(t.BaseType));
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
				if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
				if (!Supported(f.FieldType)) continue;
				list.Add(f);
			}
			return list;
		}

		static bool Supported(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && Supported(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Supported(t.GetGenericArguments()[0]);
			return t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(t) && !t.IsGenericType;
		}

		static Type ElementType(Type t) { return t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0]; }

		static void WriteObject(Utf8JsonWriter w, object obj, Type t)
		{
			if (obj == null) obj = Activator.CreateInstance(t, true);
			w.WriteStartObject();
			foreach (FieldInfo f in Fields(t))
			{
				w.WritePropertyName(f.Name);
				WriteValue(w, f.GetValue(obj), f.FieldType);
			}
			w.WriteEndObject();
		}

		static void WriteValue(Utf8JsonWriter w, object v, Type t)
		{
			if (t == typeof(string)) w.WriteStringValue((string)v ?? "");
			else if (t == typeof(bool)) w.WriteBooleanValue((bool)v);
			else if (t.IsEnum) w.WriteNumberValue(Convert.ToInt64(v));
			else if (t == typeof(float)) w.WriteNumberValue((float)v);
			else if (t == typeof(double)) w.WriteNumberValue((double)v);
			else if (t == typeof(ulong)) w.WriteNumberValue((ulong)v);
			else if (t == typeof(char)) w.WriteNumberValue((char)v);
			else if (t.IsPrimitive) w.WriteNumberValue(Convert.ToInt64(v));
			else if (t.IsArray || t.IsGenericType)
			{
				w.WriteStartArray();
				if (v != null)
					foreach (object e in (IEnumerable)v) WriteValue(w, e, ElementType(t));
				w.WriteEndArray();
			}
			else WriteObject(w, v, t);
		}

		static void ReadObject(JsonElement e, ref object obj, Type t)
		{
			if (e.ValueKind != JsonValueKind.Object) return;
			foreach (FieldInfo f in Fields(t))
			{
				JsonElement v;
				if (e.TryGetProperty(f.Name, out v)) f.SetValue(obj, ReadValue(v, f.FieldType, f.GetValue(obj)));
			}
		}

		static object ReadValue(JsonElement e, Type t, object current)
		{
			if (t == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : current;
			if (t == typeof(bool)) return e.ValueKind == JsonValueKind.True ? true : e.ValueKind == JsonValueKind.False ? false : current;
			if (t.IsPrimitive || t.IsEnum)
			{
				if (e.ValueKind != JsonValueKind.Number) return current;
				if (t == typeof(float)) return e.GetSingle();
				if (t == typeof(double)) return e.GetDouble();
				long l;
				object n = e.TryGetInt64(out l) ? l : (long)e.GetDouble();
				return t.IsEnum ? Enum.ToObject(t, n) : Convert.ChangeType(n, t);
			}
			if (t.IsArray || t.IsGenericType)
			{
				if (e.ValueKind != JsonValueKind.Array) return current;
				Type et = ElementType(t);
				IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(et));
				foreach (JsonElement item in e.EnumerateArray()) list.Add(ReadValue(item, et, null));
				if (!t.IsArray) return list;
				Array arr = Array.CreateInstance(et, list.Count);
				list.CopyTo(arr, 0);
				return arr;
			}
			object o = current ?? Activator.CreateInstance(t, true);
			ReadObject(e, ref o, t);
			return o;
		}
	}
}
