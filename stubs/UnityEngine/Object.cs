// Engine stand-in, not Unity: scene objects and their components, with only the members that the
// scripts call. Unity itself is not rebuilt.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		public string name;

		/// <summary>Removes a GameObject from the scene, or a component from its object; null does nothing.</summary>
		public static void Destroy(Object obj) {
			if (obj is GameObject gameObject) {
				Host.Remove(gameObject);
			}
			else if (obj is Component component) {
				component.gameObject.components.Remove(component);
			}
		}

		/// <summary>A component of that type on an active object, else null.</summary>
		public static Object FindObjectOfType(Type type) {
			return Host.objects.Where(o => o.activeSelf).SelectMany(o => o.components).FirstOrDefault(type.IsInstanceOfType);
		}
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public bool activeSelf { get; private set; } = true;
		public Transform transform { get; }
		internal readonly List<Component> components = new List<Component>();
		internal bool destroyed;

		public GameObject(string name) {
			this.name = name;
			transform = AddComponent<Transform>();
			Host.objects.Add(this);
		}

		public void SetActive(bool value) {
			activeSelf = value;
		}

		public T AddComponent<T>() where T : Component, new() {
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public T GetComponent<T>() {
			return components.OfType<T>().FirstOrDefault();
		}

		/// <summary>The first active object of the scene with that name, else null.</summary>
		public static GameObject Find(string name) {
			return Host.objects.FirstOrDefault(o => o.activeSelf && o.name == name);
		}

		/// <summary>Calls the method of that name on each MonoBehaviour of this object.</summary>
		public void SendMessage(string methodName, object value) {
			foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToArray()) {
				behaviour.Call(methodName, value);
			}
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;

		public T GetComponent<T>() {
			return gameObject.GetComponent<T>();
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;

		public static void print(object message) {
			Debug.Log(message);
		}

		public Coroutine StartCoroutine(IEnumerator routine) {
			return Host.StartCoroutine(this, routine);
		}

		/// <summary>Calls a message method such as Start or OnCollisionEnter, found by name as Unity finds it.</summary>
		internal void Call(string methodName, params object[] args) {
			MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
				null, args.Select(a => a.GetType()).ToArray(), null);
			method?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
		}
	}

	public class Transform : Component {
		public Vector3 position;
		public Vector3 forward;

		/// <summary>Turns to face the target.</summary>
		public void LookAt(Transform target) {
			float distance = Vector3.Distance(target.position, position);
			if (distance > 0) {
				forward = (target.position - position) * (1 / distance);
			}
		}
	}
}
