// Stand-in for the Unity engine: scene objects, components and the assets they name, with only the
// members that the game's scripts call and that a host needs to build a scene. Nothing is rendered.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		public virtual string name { get; set; }

		public static implicit operator bool(Object obj) => obj is not null;

		/// <summary>
		/// Clones a GameObject with its components (fields copied) and children into the scene, then
		/// runs Awake on each cloned behaviour.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			var clones = new List<GameObject>();
			GameObject clone = Clone((GameObject)original, null, clones);
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			foreach (var behaviour in Engine.Behaviours(clones))
				Engine.Awake(behaviour);
			return clone;
		}

		static GameObject Clone(GameObject original, Transform parent, List<GameObject> clones)
		{
			var clone = new GameObject(original.name) { tag = original.tag };
			clones.Add(clone);
			if (parent) clone.transform.parent = parent;
			clone.transform.localPosition = original.transform.localPosition;
			clone.transform.rotation = original.transform.rotation;
			foreach (var component in original.components)
				clone.components.Add(component.CloneTo(clone));
			foreach (var child in original.transform.children)
				Clone(child.gameObject, clone.transform, clones);
			return clone;
		}
	}

	/// <summary>
	/// An object of the open scene; a new one joins it. A prefab is one the host keeps out of it.
	/// </summary>
	public class GameObject : Object
	{
		public string tag = "Untagged";
		public readonly Transform transform;
		internal readonly List<Component> components = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			Engine.objects.Add(this);
		}

		public Renderer renderer => GetComponent<Renderer>();

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

		public T AddComponent<T>() where T : Component, new()
		{
			var component = new T { gameObject = this };
			components.Add(component);
			return component;
		}

		/// <summary>
		/// Calls the method, public or not, on each behaviour of this object that has it.
		/// </summary>
		public void SendMessage(string methodName)
		{
			foreach (var behaviour in components.OfType<MonoBehaviour>().ToList())
				Engine.Send(behaviour, methodName);
		}

		public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.objects.Where(o => o.tag == tag).ToArray();

		public static GameObject FindGameObjectWithTag(string tag) => Engine.objects.Find(o => o.tag == tag);
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public Renderer renderer => gameObject.renderer;
		public string tag => gameObject.tag;

		public override string name { get => gameObject.name; set => gameObject.name = value; }

		public T GetComponent<T>() => gameObject.GetComponent<T>();

		internal Component CloneTo(GameObject clone)
		{
			var component = (Component)MemberwiseClone();
			component.gameObject = clone;
			return component;
		}
	}

	public class MonoBehaviour : Component
	{
		internal bool awoken, started;

		/// <summary>
		/// Calls the method after that much game time.
		/// </summary>
		public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Time.time + time));
	}

	/// <summary>
	/// Position is kept relative to the parent; rotation is carried but never applied.
	/// </summary>
	public class Transform : Component
	{
		public Vector3 localPosition;
		public Quaternion rotation;
		internal readonly List<Transform> children = new List<Transform>();
		Transform m_parent;

		public Transform parent
		{
			get => m_parent;
			set { m_parent = value; value.children.Add(this); }
		}

		public Vector3 position
		{
			get => parent ? parent.position + localPosition : localPosition;
			set => localPosition = parent ? value - parent.position : value;
		}

		public Transform Find(string name) => children.Find(child => child.name == name);
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial = new Material();
		bool m_ownMaterial;

		/// <summary>
		/// As in Unity, first gives this renderer its own copy of the shared material; set, it
		/// replaces it.
		/// </summary>
		public Material material
		{
			get
			{
				if (!m_ownMaterial)
				{
					sharedMaterial = new Material(sharedMaterial);
					m_ownMaterial = true;
				}
				return sharedMaterial;
			}
			set { sharedMaterial = value; m_ownMaterial = true; }
		}
	}

	public class Material : Object
	{
		public Texture mainTexture;
		public Color color = new Color(1, 1, 1, 1);

		public Material() { }

		public Material(Material source)
		{
			name = source.name;
			mainTexture = source.mainTexture;
			color = source.color;
		}
	}

	public class TextMesh : Component
	{
		public string text = "";
	}

	/// <summary>
	/// A box of that size in world units round its object's position, which Physics.Raycast hits.
	/// </summary>
	public class BoxCollider : Component
	{
		public Vector3 size = new Vector3(1, 1, 1);
	}

	public class Texture : Object { }

	public class Texture2D : Texture { }

	public class AudioClip : Object { }
}
