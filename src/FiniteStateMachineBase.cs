using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

// A state machine on a behaviour. The state is any enum value; setting CurrentState starts the
// coroutine <Old>ExitState of the old state, then <New>EnterState of the new one, and <New>Update
// runs every frame. The methods are found by name on the subclass and may be missing.
public class FiniteStateMachineBase : MonoBehaviour
{
	private const BindingFlags MethodFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

	private static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> methods = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();

	private Enum currentState;
	private Action stateUpdate;

	// dynamic, so the subclasses read it straight into their own enum type.
	public dynamic CurrentState
	{
		get { return currentState; }
		set
		{
			if ((object)currentState != null)
			{
				StartStateCoroutine(currentState + "ExitState");
			}
			currentState = (Enum)value;
			MethodInfo update = Find(currentState + "Update");
			stateUpdate = update == null ? null : (Action)update.CreateDelegate(typeof(Action), this);
			StartStateCoroutine(currentState + "EnterState");
		}
	}

	protected void Update()
	{
		if (stateUpdate != null)
		{
			stateUpdate();
		}
	}

	private void StartStateCoroutine(string name)
	{
		MethodInfo method = Find(name);
		if (method != null)
		{
			StartCoroutine((IEnumerator)method.Invoke(this, null));
		}
	}

	private MethodInfo Find(string name)
	{
		KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(GetType(), name);
		MethodInfo found;
		if (!methods.TryGetValue(key, out found))
		{
			for (Type type = GetType(); found == null && type != typeof(FiniteStateMachineBase); type = type.BaseType)
			{
				found = type.GetMethod(name, MethodFlags, null, Type.EmptyTypes, null);
			}
			methods[key] = found;
		}
		return found;
	}
}
