// Stand-in for Unity's object model (Object, GameObject, Component, Behaviour, MonoBehaviour, ScriptableObject,
// Transform, RectTransform and the two attributes the scripts carry): the members the game's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		string objectName;
		public virtual string name { get { return objectName; } set { objectName = value; } }

		/// <summary>A live copy of a prefab in the scene; its components are awakened at once.</summary>
		public static T Instantiate<T>(T original) where T : Object
		{
			var copies = new Dictionary<object, object>();
			var root = Copy(original as GameObject, null, copies);
			foreach (var pair in copies.Where(p => p.Value is Component && !(p.Value is Transform)))
			{
				var component = (Component)pair.Value;
				for (var type = component.GetType(); type != typeof(Component); type = type.BaseType)
					foreach (var field in type.GetFields(PlayerLoop.AllFields))
						field.SetValue(component, Remap(field.GetValue(component), copies));
			}
			PlayerLoop.Awake(copies.Values.OfType<MonoBehaviour>().ToList());
			return root as T;
		}

		static GameObject Copy(GameObject original, Transform parent, Dictionary<object, object> copies)
		{
			var copy = new GameObject(original.name, parent) { tag = original.tag, active = original.active };
			copy.transform.localPosition = original.transform.localPosition;
			copy.transform.localScale = original.transform.localScale;
			copy.transform.rotation = original.transform.rotation;
			copies[original] = copy;
			copies[original.transform] = copy.transform;
			foreach (var component in original.components.Where(c => !(c is Transform)))
			{
				var clone = (Component)component.MemberwiseClone();
				clone.gameObject = copy;
				if (clone is MonoBehaviour behaviour) behaviour.Reset();
				copy.components.Add(clone);
				copies[component] = clone;
			}
			foreach (var child in original.transform.children)
				Copy(child.gameObject, copy.transform, copies);
			return copy;
		}

		static object Remap(object value, Dictionary<object, object> copies)
		{
			if (value is GameObject[] objects)
				return objects.Select(o => (GameObject)Remap(o, copies)).ToArray();
			return value is Object && copies.TryGetValue(value, out var copy) ? copy : value;
		}

		/// <summary>
		/// Only components are handled: in this stub a GameObject makes the cast throw
		/// InvalidCastException, unlike Unity, which destroys the object and its children.
		/// </summary>
		public static void DestroyImmediate(Object obj)
		{
			var component = (Component)obj;
			component.gameObject.components.Remove(component);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			(target as GameObject ?? ((Component)target).gameObject).kept = true;
		}
	}

	public sealed class GameObject : Object
	{
		static readonly Type[] madeWhenAsked = { typeof(UI.Image), typeof(UI.Text), typeof(UI.Scrollbar), typeof(UI.Button), typeof(AudioSource) };

		public string tag = "Untagged";
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true, kept, live;

		public GameObject(string name) : this(name, null) { }

		internal GameObject(string name, Transform parent)
		{
			this.name = name;
			components.Add(new RectTransform { gameObject = this });
			live = parent == null ? !PlayerLoop.loadingAsset : parent.gameObject.live;
			if (live) PlayerLoop.objects.Add(this);
			if (parent == null) return;
			transform.parentTransform = parent;
			parent.children.Add(transform);
		}

		public Transform transform => (Transform)components[0];
		public GameObject gameObject => this;
		public bool activeSelf => active;
		internal bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		/// <summary>
		/// Only the flag changes here; Unity also sends OnEnable or OnDisable to the object's
		/// scripts.
		/// </summary>
		public void SetActive(bool value) { active = value; }
		public bool CompareTag(string value) => tag == value;

		internal T Find<T>() where T : Component => components.OfType<T>().FirstOrDefault();

		public T GetComponent<T>() where T : Component
		{
			var found = Find<T>();
			// For the types in madeWhenAsked, a missing component is added and returned; Unity's
			// GetComponent returns null instead.
			return found == null && madeWhenAsked.Contains(typeof(T)) ? AddComponent<T>() : found;
		}

		public T AddComponent<T>() where T : Component
		{
			var component = Activator.CreateInstance<T>();
			component.gameObject = this;
			components.Add(component);
			if (live && !PlayerLoop.building && component is MonoBehaviour behaviour)
				PlayerLoop.Awake(new List<MonoBehaviour> { behaviour });
			return component;
		}

		/// <summary>Calls the method of that name on every component that has one.</summary>
		public void SendMessage(string methodName, object value = null)
		{
			foreach (var component in components.ToList())
				PlayerLoop.Call(component, methodName, value);
		}

		/// <summary>
		/// A tag that no object carries gives null, as in Unity, but in this stub a tag that is not
		/// defined also gives null, unlike Unity, which throws.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) =>
			PlayerLoop.objects.FirstOrDefault(o => o.tag == tag && o.activeInHierarchy);
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
		public bool CompareTag(string tag) => gameObject.CompareTag(tag);
	}

	public class Behaviour : Component { }

	public class MonoBehaviour : Behaviour
	{
		internal List<IEnumerator> routines = new List<IEnumerator>();
		internal bool awoken, started;

		internal void Reset()
		{
			routines = new List<IEnumerator>();
			awoken = started = false;
		}

		/// <summary>Runs the routine up to its first yield now, then once a frame after Update.</summary>
		public void StartCoroutine(IEnumerator routine)
		{
			if (routine.MoveNext()) routines.Add(routine);
		}

		public void StopAllCoroutines() { routines.Clear(); }
	}

	public class ScriptableObject : Object { }

	public class Transform : Component
	{
		internal Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();
		float angle;

		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;

		/// <summary>World position: the parent's plus the local one.</summary>
		public Vector3 position
		{
			// Parent rotation and scale are ignored here; Unity applies both to the local
			// position.
			get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
		}

		/// <summary>A new parent keeps the world position, as in Unity.</summary>
		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				var world = position;
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
				position = world;
			}
		}

		public Vector3 eulerAngles
		{
			get { return new Vector3(0, 0, angle); }
			set { angle = ((value.z % 360) + 360) % 360; }
		}

		public Quaternion rotation
		{
			get { return new Quaternion { angle = angle }; }
			set { angle = value.angle; }
		}

		public Vector3 right => new Vector3((float)Math.Cos(angle * Mathf.Deg2Rad), (float)Math.Sin(angle * Mathf.Deg2Rad), 0);

		/// <summary>Moves in the object's own rotated frame.</summary>
		public void Translate(Vector3 translation)
		{
			float cos = (float)Math.Cos(angle * Mathf.Deg2Rad), sin = (float)Math.Sin(angle * Mathf.Deg2Rad);
			position += new Vector3(translation.x * cos - translation.y * sin, translation.x * sin + translation.y * cos, translation.z);
		}

		/// <summary>The child of that name; scenes are not written, so a missing child is made blank.</summary>
		public Transform FindChild(string childName) =>
			children.FirstOrDefault(c => c.name == childName) ?? new GameObject(childName, this).transform;
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta;
	}

	public class HideInInspector : Attribute { }

	public class ExecuteInEditMode : Attribute { }
}
