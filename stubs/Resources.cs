// Stand-in for Unity's asset loading (Resources, Texture, Texture2D, Sprite, AudioClip, AudioSource): files under
// Resources/ beside the program, one object a path. A PNG is a Texture2D, a WAV an AudioClip, a JSON file a
// ScriptableObject (its "type" and public fields) or a prefab (objects with name, tag, position, scale,
// components with their fields, children). Nothing is drawn or played.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		public static T Load<T>(string path) where T : Object => Load(path) as T;

		public static Object Load(string path)
		{
			if (!loaded.TryGetValue(path, out var asset))
				loaded[path] = asset = Read(Path.Combine(AppContext.BaseDirectory, "Resources", path));
			return asset;
		}

		static Object Read(string file)
		{
			if (File.Exists(file + ".png"))
			{
				var header = File.ReadAllBytes(file + ".png");
				return new Texture2D { name = Path.GetFileName(file), width = BigEndian(header, 16), height = BigEndian(header, 20) };
			}
			if (File.Exists(file + ".wav"))
				return new AudioClip { name = Path.GetFileName(file) };
			if (!File.Exists(file + ".json"))
				return null;
			var json = JsonDocument.Parse(File.ReadAllText(file + ".json")).RootElement;
			if (json.TryGetProperty("type", out var type))
			{
				var asset = (Object)Activator.CreateInstance(TypeNamed(type.GetString()));
				asset.name = Path.GetFileName(file);
				Fill(asset, json, null);
				return asset;
			}
			PlayerLoop.loadingAsset = true;
			var named = new Dictionary<string, GameObject>();
			var fields = new List<(Object, JsonElement)>();
			var prefab = Build(json, null, named, fields);
			PlayerLoop.loadingAsset = false;
			foreach (var (component, element) in fields)
				Fill(component, element, named);
			return prefab;
		}

		static int BigEndian(byte[] bytes, int at) => bytes[at] << 24 | bytes[at + 1] << 16 | bytes[at + 2] << 8 | bytes[at + 3];

		static GameObject Build(JsonElement json, Transform parent, Dictionary<string, GameObject> named, List<(Object, JsonElement)> fields)
		{
			var gameObject = new GameObject(json.GetProperty("name").GetString(), parent);
			named[gameObject.name] = gameObject;
			if (json.TryGetProperty("tag", out var tag)) gameObject.tag = tag.GetString();
			if (json.TryGetProperty("position", out var position)) gameObject.transform.localPosition = (Vector2)Value(position, typeof(Vector2), named);
			if (json.TryGetProperty("scale", out var scale)) gameObject.transform.localScale = (Vector3)Value(scale, typeof(Vector3), named);
			foreach (var element in json.TryGetProperty("components", out var components) ? components.EnumerateArray() : default)
			{
				var component = (Component)Activator.CreateInstance(TypeNamed(element.GetProperty("type").GetString()));
				component.gameObject = gameObject;
				gameObject.components.Add(component);
				fields.Add((component, element));
			}
			foreach (var child in json.TryGetProperty("children", out var children) ? children.EnumerateArray() : default)
				Build(child, gameObject.transform, named, fields);
			return gameObject;
		}

		static Type TypeNamed(string name) =>
			AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes()).First(t => t.Name == name && typeof(Object).IsAssignableFrom(t));

		static void Fill(Object target, JsonElement json, Dictionary<string, GameObject> named)
		{
			foreach (var property in json.EnumerateObject().Where(p => p.Name != "type"))
			{
				var field = target.GetType().GetField(property.Name) ?? throw new InvalidDataException(target.GetType().Name + " has no field " + property.Name);
				field.SetValue(target, Value(property.Value, field.FieldType, named));
			}
		}

		static object Value(JsonElement json, Type type, Dictionary<string, GameObject> named)
		{
			if (type == typeof(GameObject[])) return json.EnumerateArray().Select(e => named[e.GetString()]).ToArray();
			if (type == typeof(Vector2) || type == typeof(Vector3))
			{
				var v = json.EnumerateArray().Select(e => e.GetSingle()).Concat(new[] { 1f }).ToArray();
				return type == typeof(Vector2) ? (object)new Vector2(v[0], v[1]) : new Vector3(v[0], v[1], v[2]);
			}
			if (type.IsEnum) return Enum.Parse(type, json.GetString());
			if (type == typeof(string)) return json.GetString();
			if (type == typeof(bool)) return json.GetBoolean();
			return Convert.ChangeType(json.GetDouble(), type);
		}
	}

	public class Texture : Object
	{
		public int width, height;
	}

	public class Texture2D : Texture
	{
		public static readonly Texture2D whiteTexture = new Texture2D { name = "white", width = 4, height = 4 };
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		/// <summary>
		/// rect and pivot are ignored here; Unity's Sprite.Create cuts the sprite from rect and
		/// places it by pivot.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, name = texture.name };
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public void Play() { }
	}
}
