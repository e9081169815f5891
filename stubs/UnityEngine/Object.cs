// Stand-in for the game engine (UnityEngine): objects, game objects, components, behaviours and
// transforms, as far as the game's scripts and play/ use them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }
        internal bool destroyed;
        internal readonly int id = ++lastId;
        private static int lastId;

        internal virtual bool IsDestroyed { get { return destroyed; } }

        // A destroyed object compares equal to null, as in the engine.
        private static bool Dead(Object o) { return ReferenceEquals(o, null) || o.IsDestroyed; }
        public static bool operator ==(Object a, Object b) { return Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && Dead(this); }
        public override int GetHashCode() { return id; }

        public static void Destroy(Object o)
        {
            // Only game objects are destroyed, and at once, while Unity also removes a destroyed
            // component and delays destruction until the end of the frame.
            if (o is GameObject g && !g.destroyed) g.Kill();
        }

        // Prefabs are rebuilt through the builder that play/ registered for them.
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            // The copy is built anew by the registered builder, unlike Unity, which clones the
            // original as it stands, so changes made to the original are not carried over.
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            GameObject copy = Resources.Build(source.prefabPath);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return original is GameObject ? (T)(Object)copy : (T)(Object)copy.components.First(c => c.GetType() == original.GetType());
        }

        public static void DontDestroyOnLoad(Object o)
        {
            (o as GameObject ?? ((Component)o).gameObject).kept = true;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool kept;
        internal string prefabPath;
        public string tag = "Untagged";
        public Transform transform { get; private set; }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
            Engine.objects.Add(this);
        }

        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
        /// <summary>
        /// Only the flag changes here, while Unity also calls OnEnable or OnDisable on the object's
        /// behaviours.
        /// </summary>
        public void SetActive(bool value) { active = value; }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            Attach(component);
            return component;
        }

        private void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // Any tag is accepted here, while Unity throws when the tag is not defined in the
            // project's tag list.
            return Engine.objects.Where(o => o.tag == tag && o.activeInHierarchy).ToArray();
        }

        // Destroying an object destroys its children.
        internal void Kill()
        {
            destroyed = true;
            Engine.objects.Remove(this);
            foreach (Transform child in transform.children.ToList()) child.gameObject.Kill();
            if (transform.parent != null) transform.parent.children.Remove(transform);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        internal override bool IsDestroyed { get { return gameObject.destroyed; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

        // Self first, then the children, active objects only.
        public T[] GetComponentsInChildren<T>()
        {
            var found = new List<T>();
            transform.Collect(found);
            return found.ToArray();
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken;
        internal bool started;

        public void Invoke(string methodName, float time) { Engine.Invoke(this, methodName, time); }
        public static void print(object message) { Debug.Log(message); }
    }

    // Parent and children, a local position and a z rotation; a child's world position follows
    // its parent's position and rotation.
    public class Transform : Component, IEnumerable<Transform>
    {
        private Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        private float localAngle;

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                Vector3 world = position;
                if (parentTransform != null) parentTransform.children.Remove(this);
                parentTransform = value;
                if (value != null) value.children.Add(this);
                position = world;
            }
        }

        private float Angle { get { return localAngle + (parentTransform == null ? 0 : parentTransform.Angle); } }

        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.position + Turn(localPosition, parentTransform.Angle); }
            set { localPosition = parentTransform == null ? value : Turn(value - parentTransform.position, -parentTransform.Angle); }
        }

        public Quaternion rotation
        {
            get { return new Quaternion { angle = Angle }; }
            set { localAngle = value.angle - (parentTransform == null ? 0 : parentTransform.Angle); }
        }

        public IEnumerator<Transform> GetEnumerator() { return children.GetEnumerator(); }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }

        /// <summary>
        /// Only the z angle is used and x and y are ignored, unlike Unity, which turns about all
        /// three axes.
        /// </summary>
        public void Rotate(float xAngle, float yAngle, float zAngle) { localAngle += zAngle; }

        private static Vector3 Turn(Vector3 v, float degrees)
        {
            double r = degrees * Math.PI / 180;
            return new Vector3((float)(v.x * Math.Cos(r) - v.y * Math.Sin(r)), (float)(v.x * Math.Sin(r) + v.y * Math.Cos(r)), v.z);
        }

        internal void Collect<T>(List<T> found)
        {
            if (!gameObject.active) return;
            found.AddRange(gameObject.components.OfType<T>());
            foreach (Transform child in children) child.Collect(found);
        }
    }
}
