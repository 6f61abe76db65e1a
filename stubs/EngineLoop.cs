// Stand-in for the game engine's frame loop (not the engine itself): the host (the example or a
// test) calls Frame once per frame, with a fixed step of 1/60 s.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class EngineLoop
    {
        private static readonly HashSet<MonoBehaviour> _started = new HashSet<MonoBehaviour>();
        private static readonly List<Object> _toDestroy = new List<Object>();
        private static readonly HashSet<(CharacterController, BoxCollider)> _inside = new HashSet<(CharacterController, BoxCollider)>();
        private static readonly Dictionary<(System.Type, string), MethodInfo> _methods = new Dictionary<(System.Type, string), MethodInfo>();
        private static GameObject _hovered, _pressed;
        private static Vector3 _lastPointer;
        private static long _frame;

        /// <summary>
        /// Empties the scene and starts time and input afresh.
        /// </summary>
        public static void Reset()
        {
            GameObject.All.Clear();
            _started.Clear();
            _toDestroy.Clear();
            _inside.Clear();
            _hovered = _pressed = null;
            _lastPointer = Vector3.zero;
            _frame = 0;
            Time.time = 0f;
            Input.Reset();
        }

        public static void Run(int frames)
        {
            for (int i = 0; i < frames; i++)
                Frame();
        }

        /// <summary>
        /// Unlike Unity, this stub never calls Awake, OnEnable, OnDisable or FixedUpdate. Each
        /// frame runs only Start, Update and LateUpdate, then steps Time.time by exactly 1/60 s.
        /// </summary>
        public static void Frame()
        {
            // Objects made during this frame start on the next one.
            foreach (var b in Live().ToList())
                if (IsLive(b) && _started.Add(b))
                    Call(b, "Start");
            var running = Live().Where(_started.Contains).ToList();
            foreach (var b in running)
                if (IsLive(b))
                    Call(b, "Update");
            foreach (var b in running)
                if (IsLive(b))
                    Call(b, "LateUpdate");
            Triggers();
            Pointer();
            foreach (var o in _toDestroy)
                Object.DestroyImmediate(o);
            _toDestroy.Clear();
            Input.EndFrame();
            _frame++;
            Time.time = _frame / 60f;
        }

        internal static void DestroyLater(Object obj) => _toDestroy.Add(obj);

        /// <summary>
        /// Calls a script's method by name, private or public, if it has one.
        /// </summary>
        internal static void Call(Component c, string method, params object[] args)
        {
            var key = (c.GetType(), method);
            if (!_methods.TryGetValue(key, out var info))
                _methods[key] = info = c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            info?.Invoke(c, BindingFlags.DoNotWrapExceptions, null, args, null);
        }

        private static IEnumerable<MonoBehaviour> Live() => GameObject.Active<MonoBehaviour>().Where(b => b.enabled);

        private static bool IsLive(MonoBehaviour b) => b && b.enabled && b.gameObject.activeInHierarchy;

        private static void Triggers()
        {
            // Only CharacterController bodies against enabled BoxCollider triggers are tested, by
            // the body's position alone, and only OnTriggerEnter is sent. Unity tests collider
            // overlap and also sends OnTriggerStay and OnTriggerExit.
            var triggers = GameObject.Active<BoxCollider>().Where(box => box.enabled && box.isTrigger).ToList();
            foreach (var body in GameObject.Active<CharacterController>())
            {
                foreach (var box in triggers)
                {
                    if (!body.enabled || !box.Contains(body.transform.position))
                        _inside.Remove((body, box));
                    else if (_inside.Add((body, box)))
                        foreach (var b in box.gameObject.components.OfType<MonoBehaviour>().ToList())
                            Call(b, "OnTriggerEnter", body);
                }
            }
        }

        /// <summary>
        /// The topmost raycast target under the pointer gets move, exit and click events; a click
        /// is a press and a release over the same object.
        /// </summary>
        private static void Pointer()
        {
            var position = Input.mousePosition;
            GameObject over = null;
            foreach (var root in GameObject.All.Where(go => go.transform.parent == null).ToList())
                foreach (var image in root.transform.GetComponentsInChildren<Image>())
                    if (image.enabled && image.raycastTarget && image.rectTransform is RectTransform rect && Covers(rect, position))
                        over = image.gameObject;

            var data = new PointerEventData { position = new Vector2(position.x, position.y) };
            // Exit is sent here but no OnPointerEnter, which Unity's event system also sends.
            if (_hovered != null && _hovered != over)
                Send<IPointerExitHandler>(_hovered, h => h.OnPointerExit(data));
            if (over != null && position != _lastPointer)
                Send<IPointerMoveHandler>(over, h => h.OnPointerMove(data));
            if (Input.GetMouseButtonDown(0))
                _pressed = over;
            if (Input.MouseButtonReleased && over != null && over == _pressed)
                Send<IPointerClickHandler>(over, h => h.OnPointerClick(data));
            _hovered = over;
            _lastPointer = position;
        }

        private static bool Covers(RectTransform rect, Vector3 screenPoint)
        {
            var p = rect.InverseTransformPoint(screenPoint);
            return System.MathF.Abs(p.x) <= rect.sizeDelta.x / 2f && System.MathF.Abs(p.y) <= rect.sizeDelta.y / 2f;
        }

        private static void Send<T>(GameObject target, System.Action<T> send)
        {
            foreach (var handler in target.components.OfType<T>().ToList())
                send(handler);
        }
    }
}
