// Stand-in for Unity's UI and event types (UnityEngine.UI, UnityEngine.EventSystems,
// UnityEngine.Events, CanvasGroup, Canvas), SceneManager and the editor's MenuItem and
// AssetDatabase: state-only, written for this game from what it calls; not Unity's code.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
    }

    public class Canvas : Behaviour
    {
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveAllListeners() => listeners.Clear();

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray())
            {
                EngineLoop.Call(() => call());
            }
        }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => listeners.Add(call);

        public void Invoke(T0 arg)
        {
            foreach (UnityAction<T0> call in listeners.ToArray())
            {
                EngineLoop.Call(() => call(arg));
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public struct RaycastResult
    {
        public Vector3 worldPosition;
    }

    public class PointerEventData
    {
        public RaycastResult pointerCurrentRaycast;
    }

    public interface IEventSystemHandler
    {
    }

    public interface IPointerEnterHandler : IEventSystemHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        static readonly Material defaultMaterial = new Material("Default UI Material");
        public Color color = Color.white;
        public bool raycastTarget = true;
        [SerializeField] Material m_Material;

        /// <summary>The assigned material, or the one default material that all graphics share.</summary>
        public Material material
        {
            get => m_Material ?? defaultMaterial;
            set => m_Material = value;
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public Events.UnityEvent onClick = new Events.UnityEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            // A parent CanvasGroup can't block the click here, as its interactable flag can in
            // Unity.
            if (interactable && isActiveAndEnabled)
            {
                onClick.Invoke();
            }
        }
    }

    public class Slider : Selectable
    {
        public Events.UnityEvent<float> onValueChanged = new Events.UnityEvent<float>();
        [SerializeField] float m_Value;
        [SerializeField] float m_MinValue = 0, m_MaxValue = 1;

        /// <summary>A new value is clamped to the slider's range and calls onValueChanged, as a
        /// drag of the handle does.</summary>
        public float value
        {
            get => m_Value;
            set
            {
                value = Mathf.Clamp(value, m_MinValue, m_MaxValue);
                if (m_Value != value)
                {
                    m_Value = value;
                    onValueChanged.Invoke(value);
                }
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The scene is swapped at the end of the frame.</summary>
        public static void LoadScene(string sceneName) => EngineLoop.LoadScene(sceneName);
    }
}

namespace UnityEditor
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class MenuItem : Attribute
    {
        public readonly string menuItem;

        public MenuItem(string itemName) => menuItem = itemName;
    }

    public static class AssetDatabase
    {
        /// <summary>Writes the asset's serialized fields as JSON at a path under Assets/.</summary>
        public static void CreateAsset(UnityEngine.Object asset, string path)
        {
            string file = Path.Combine(UnityEngine.Application.dataPath, path.Substring("Assets/".Length));
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            // Unity writes its own YAML asset format; here the file holds JSON, which
            // Resources.Load reads back for a ScriptableObject from a .asset file under Resources.
            File.WriteAllText(file, UnityEngine.JsonUtility.ToJson(asset));
        }

        /// <summary>
        /// Empty: CreateAsset has already written the file, and later changes to the asset object
        /// are not written, unlike in Unity.
        /// </summary>
        public static void SaveAssets()
        {
        }

        public static void Refresh()
        {
        }
    }
}
