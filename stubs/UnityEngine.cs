// Stand-in for the Unity engine: only the members that the scripts in src/ call, and what the host example needs
// to play the engine's part (objects, messages, scene loads and one frame of the player loop). Not the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// 场景中的对象
    /// </summary>
    public class GameObject
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<MonoBehaviour> components = new List<MonoBehaviour>();
        internal bool kept;
        public string name;
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name)
        {
            this.name = name;
            all.Add(this);
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        /// <summary>
        /// 添加组件，Awake 在此运行
        /// </summary>
        public T AddComponent<T>() where T : MonoBehaviour, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            component.Receive("Awake");
            return component;
        }

        public static GameObject Find(string name)
        {
            // Find also returns inactive objects here, while Unity's GameObject.Find returns only
            // active ones.
            return all.Find(o => o.name == name);
        }

        /// <summary>
        /// 调用对象上各组件的同名方法，如 UnitySendMessage 和按钮的 OnClick
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            // A component that lacks the method is skipped silently, while Unity by default logs
            // an error when a message has no receiver.
            foreach (MonoBehaviour component in components.ToArray())
            {
                component.Receive(methodName, value);
            }
        }
    }

    public class MonoBehaviour
    {
        internal bool started;
        readonly Dictionary<IEnumerator, float> waiting = new Dictionary<IEnumerator, float>();

        public GameObject gameObject { get; internal set; }

        public static void print(object message)
        {
            Console.WriteLine(message);
        }

        public static void DontDestroyOnLoad(GameObject target)
        {
            target.kept = true;
        }

        public void StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                waiting[routine] = ((WaitForSeconds)routine.Current).seconds;
            }
        }

        internal void Receive(string methodName, params object[] args)
        {
            GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, args);
        }

        /// <summary>
        /// 等待结束的协程继续运行
        /// </summary>
        internal void Resume()
        {
            foreach (IEnumerator routine in new List<IEnumerator>(waiting.Keys))
            {
                if ((waiting[routine] -= Time.deltaTime) <= 0)
                {
                    waiting.Remove(routine);
                    StartCoroutine(routine);
                }
            }
        }
    }

    public class WaitForSeconds
    {
        public readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>
    /// 一帧的玩家循环：首次 Update 前运行一次 Start，活动对象的各组件运行 Update，到时的协程继续
    /// </summary>
    public static class PlayerLoop
    {
        public static void Frame()
        {
            foreach (string step in new[] { "Start", "Update" })
            {
                foreach (GameObject o in GameObject.all.ToArray())
                {
                    foreach (MonoBehaviour component in o.components.ToArray())
                    {
                        if (o.activeSelf && (step == "Update" || !component.started))
                        {
                            component.started = true;
                            component.Receive(step);
                        }
                    }
                }
            }
            foreach (GameObject o in GameObject.all.ToArray())
            {
                o.components.ForEach(component => component.Resume());
            }
        }
    }

    public static class Time
    {
        /// <summary>
        /// 固定帧时长，二进制下精确
        /// </summary>
        public static readonly float deltaTime = 1f / 64;
    }

    public static class Random
    {
        static readonly System.Random generator = new System.Random();

        public static int Range(int min, int max)
        {
            return generator.Next(min, max);
        }
    }

    /// <summary>
    /// 存档，保存在内存中；未设置的键读为 0
    /// </summary>
    public static class PlayerPrefs
    {
        /// <summary>
        /// Values are kept only in memory for the life of the process, while Unity writes them to
        /// disk.
        /// </summary>
        static readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        public static float GetFloat(string key)
        {
            floats.TryGetValue(key, out float value);
            return value;
        }

        public static void SetFloat(string key, float value)
        {
            floats[key] = value;
        }

        public static int GetInt(string key)
        {
            ints.TryGetValue(key, out int value);
            return value;
        }

        public static void SetInt(string key, int value)
        {
            ints[key] = value;
        }
    }

    /// <summary>
    /// 安卓 Java 对象的桥：类名对应本替身中的同名类型，方法和静态字段经反射调用
    /// </summary>
    public class AndroidJavaObject : IDisposable
    {
        internal object target;

        public void Call(string methodName, params object[] args)
        {
            target.GetType().GetMethod(methodName).Invoke(target, args);
        }

        public T GetStatic<T>(string fieldName) where T : AndroidJavaObject, new()
        {
            return new T { target = ((Type)target).GetField(fieldName).GetValue(null) };
        }

        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
        {
            target = Type.GetType(className, true);
        }
    }
}

namespace UnityEngine.UI
{
    public class Text
    {
        public string text = "";
    }

    public class Button
    {
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        static Scene active;

        public static Scene GetActiveScene()
        {
            return active;
        }

        /// <summary>
        /// 加载场景：未经 DontDestroyOnLoad 保留的对象被销毁
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            // Unity completes LoadScene in the next frame; here objects are removed and the scene
            // name changes at once.
            GameObject.all.RemoveAll(o => !o.kept);
            active.name = sceneName;
        }
    }
}
