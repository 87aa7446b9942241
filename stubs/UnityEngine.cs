// Stand-in for the Unity engine (UnityEngine): only the members that src/, the start and the tests
// call, doing the engine's work on the values they hold. It renders nothing and runs no physics.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;

		/// <summary>
		/// The clone here gets only a name, position and parent. Rotation is ignored and no
		/// components are copied, unlike Unity, which copies the whole object with its components.
		/// </summary>
		public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent)
		{
			GameObject clone = new GameObject(original.name + "(Clone)");
			clone.transform.position = position;
			clone.transform.parent = parent;
			return clone;
		}

		public static void DontDestroyOnLoad(GameObject target)
		{
			// Only a flag is set here, since nothing loads scenes. In Unity the object is kept
			// across scene loads.
			target.keptOnLoad = true;
		}
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		public bool keptOnLoad;
		public Transform transform;
		bool active = true;
		List<Component> components = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
		}

		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			active = value;
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public T GetComponent<T>() where T : Component
		{
			return components.OfType<T>().FirstOrDefault();
		}

		// Calls the method on each component that has it, private ones too; disabled behaviours get
		// no message, so the host's frames reach only enabled ones.
		public void SendMessage(string methodName, object value = null)
		{
			foreach (Component c in components.ToArray())
			{
				MethodInfo method = c.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				// A component without the method is passed over silently here. Unity's
				// SendMessage, by default, logs an error when nothing receives the message.
				if (method != null && !(c is Behaviour b && !b.enabled))
				{
					method.Invoke(c, value == null ? null : new[] { value });
				}
			}
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }

		public bool CompareTag(string tag)
		{
			return gameObject.tag == tag;
		}

		public T GetComponent<T>() where T : Component
		{
			return gameObject.GetComponent<T>();
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour { }

	public class Collider : Component { }

	public class AudioSource : Behaviour
	{
		public void Play()
		{
			Console.WriteLine("[sound] " + gameObject.name);
		}
	}

	// Positions are world positions; moving a parent does not move its children.
	public class Transform : Component
	{
		public Vector3 position;
		public Vector3 forward = Vector3.forward;
		Transform mParent;
		List<Transform> children = new List<Transform>();

		public Transform parent
		{
			get { return mParent; }
			set
			{
				mParent?.children.Remove(this);
				mParent = value;
				mParent?.children.Add(this);
			}
		}

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index)
		{
			return children[index];
		}

		public void LookAt(Vector3 worldPosition)
		{
			forward = (worldPosition - position).normalized;
		}
	}

	public class Camera : Behaviour
	{
		/// <summary>
		/// Set directly by the host here. In Unity, Camera.main finds the enabled camera tagged
		/// MainCamera.
		/// </summary>
		public static Camera main;
		public Rect rect = new Rect(0, 0, 1, 1);
		public float orthographicSize = 1f;

		// Orthographic: orthographicSize world units from the centre to the top of the screen.
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			float scale = Screen.height / (2f * orthographicSize);
			Vector3 c = transform.position;
			return new Vector3(Screen.width / 2f + (p.x - c.x) * scale, Screen.height / 2f + (p.y - c.y) * scale, p.z - c.z);
		}
	}

	public class Terrain : Behaviour
	{
		public TerrainData terrainData;

		public void AddTreeInstance(TreeInstance instance)
		{
			terrainData.trees.Add(instance);
		}
	}

	// Heights are kept [y, x] from 0 to 1, alphamaps [y, x, layer].
	public class TerrainData
	{
		public Vector3 size;
		public TreePrototype[] treePrototypes;
		internal List<TreeInstance> trees = new List<TreeInstance>();
		float[,] heights;
		float[,,] alphamaps;

		public TerrainData(int heightmapResolution, int alphamapResolution, int alphamapLayers, Vector3 size)
		{
			this.size = size;
			heights = new float[heightmapResolution, heightmapResolution];
			alphamaps = new float[alphamapResolution, alphamapResolution, alphamapLayers];
		}

		public TreeInstance[] treeInstances
		{
			get { return trees.ToArray(); }
			set { trees = new List<TreeInstance>(value); }
		}

		public int treeInstanceCount { get { return trees.Count; } }

		public float GetHeight(int x, int y)
		{
			return heights[y, x] * size.y;
		}

		public void SetHeights(int xBase, int yBase, float[,] block)
		{
			int width = block.GetLength(1);
			if (yBase + block.GetLength(0) > heights.GetLength(0) || xBase + width > heights.GetLength(1))
			{
				throw new ArgumentException("the block runs past the heightmap");
			}
			for (int i = 0; i < block.Length; i++)
			{
				heights[yBase + i / width, xBase + i % width] = block[i / width, i % width];
			}
		}

		// The normal at the nearest height sample, from the slope between its neighbours.
		public Vector3 GetInterpolatedNormal(float x, float y)
		{
			int n = heights.GetLength(0) - 1;
			int i = Math.Clamp((int)Math.Round(x * n), 1, n - 1), j = Math.Clamp((int)Math.Round(y * n), 1, n - 1);
			float dx = (heights[j, i + 1] - heights[j, i - 1]) * size.y * n / (2f * size.x);
			float dz = (heights[j + 1, i] - heights[j - 1, i]) * size.y * n / (2f * size.z);
			return new Vector3(-dx, 1f, -dz).normalized;
		}

		public float[,,] GetAlphamaps(int x, int y, int width, int height)
		{
			float[,,] map = new float[height, width, alphamaps.GetLength(2)];
			Copy(map, x, y, false);
			return map;
		}

		public void SetAlphamaps(int x, int y, float[,,] map)
		{
			Copy(map, x, y, true);
		}

		void Copy(float[,,] map, int x, int y, bool set)
		{
			int layers = map.GetLength(2), width = map.GetLength(1);
			for (int i = 0; i < map.Length; i++)
			{
				int r = i / layers / width, c = i / layers % width, l = i % layers;
				if (set) alphamaps[y + r, x + c, l] = map[r, c, l];
				else map[r, c, l] = alphamaps[y + r, x + c, l];
			}
		}
	}

	public class TreePrototype { }

	public struct TreeInstance
	{
		public Vector3 position;
		public float widthScale, heightScale;
		public Color color, lightmapColor;
		public int prototypeIndex;
	}

	public record struct Color(float r, float g, float b, float a)
	{
		public static Color white = new Color(1f, 1f, 1f, 1f);
	}

	public record struct Vector3(float x, float y, float z)
	{
		public static Vector3 up = new Vector3(0f, 1f, 0f), forward = new Vector3(0f, 0f, 1f);

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }

		public static float Dot(Vector3 a, Vector3 b)
		{
			return a.x * b.x + a.y * b.y + a.z * b.z;
		}

		public Vector3 normalized
		{
			get
			{
				float m = (float)Math.Sqrt(Dot(this, this));
				return m > 0f ? this * (1f / m) : new Vector3();
			}
		}

		public override string ToString()
		{
			return string.Format("({0:0.##}, {1:0.##}, {2:0.##})", x, y, z);
		}
	}

	public struct Quaternion
	{
		public static Quaternion identity;
	}

	public record struct Rect(float x, float y, float width, float height);

	public static class Screen
	{
		public static int width = 1280, height = 720;
	}

	public static class Time
	{
		public static float timeScale = 1f;
		// The host's frame length in seconds.
		public static float unscaledDeltaTime = 0.1f;
		public static float deltaTime { get { return unscaledDeltaTime * timeScale; } }
	}

	public static class Mathf
	{
		public static int FloorToInt(float f)
		{
			return (int)Math.Floor(f);
		}
	}

	public static class Random
	{
		static System.Random random = new System.Random();

		public static int Range(int min, int max)
		{
			return random.Next(min, max);
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}

		public static void LogError(object message)
		{
			Console.WriteLine("Error: " + message);
		}
	}

	public static class Application
	{
		public static void OpenURL(string url)
		{
			Console.WriteLine("OpenURL " + url);
		}
	}

	// Kept in a file in the working folder, written at every change.
	public static class PlayerPrefs
	{
		const string file = "PlayerPrefs.txt";
		static Dictionary<string, int> prefs;

		static Dictionary<string, int> Prefs
		{
			get
			{
				if (prefs == null)
				{
					prefs = File.Exists(file) ? File.ReadAllLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1])) : new Dictionary<string, int>();
				}
				return prefs;
			}
		}

		public static bool HasKey(string key)
		{
			return Prefs.ContainsKey(key);
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			return Prefs.TryGetValue(key, out int value) ? value : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			// Unity keeps PlayerPrefs in memory and writes them to storage on Save or on quit, not
			// at every SetInt.
			Prefs[key] = value;
			File.WriteAllLines(file, Prefs.Select(p => p.Key + "=" + p.Value));
		}

		public static void DeleteAll()
		{
			Prefs.Clear();
			File.Delete(file);
		}
	}

	public class HeaderAttribute : Attribute
	{
		public HeaderAttribute(string header) { }
	}

	public class ContextMenuAttribute : Attribute
	{
		public string menuItem;

		public ContextMenuAttribute(string itemName)
		{
			menuItem = itemName;
		}
	}

	public class ExecuteInEditMode : Attribute { }

	public class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
	}

	public class RequireComponent : Attribute
	{
		/// <summary>
		/// Does nothing here. In Unity, adding a component that carries this attribute also adds
		/// the required component.
		/// </summary>
		public RequireComponent(Type requiredComponent) { }
	}
}
