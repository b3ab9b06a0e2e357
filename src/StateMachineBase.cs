using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// Base of state driven behaviours: setting currentState starts the old state's
/// Name_ExitState and then the new state's Name_EnterState as coroutines; Update and
/// OnTriggerEnter go to Name_Update and Name_OnTriggerEnter when the subclass has them.
/// </summary>
public class StateMachineBase : MonoBehaviour
{
	private class StateMethods
	{
		public Func<IEnumerator> enter;
		public Func<IEnumerator> exit;
		public Action update;
		public Action<Collider> triggerEnter;
	}

	// Delegates are bound to this instance, one lookup per state value.
	private Dictionary<Enum, StateMethods> stateMethods = new Dictionary<Enum, StateMethods>();
	private StateMethods current;
	private Enum _currentState;

	public Enum currentState
	{
		get { return _currentState; }
		set
		{
			if (current != null && current.exit != null)
			{
				StartCoroutine(current.exit());
			}
			_currentState = value;
			current = GetStateMethods(value);
			if (current.enter != null)
			{
				StartCoroutine(current.enter());
			}
		}
	}

	protected void Update()
	{
		if (current != null && current.update != null)
		{
			current.update();
		}
	}

	protected void OnTriggerEnter(Collider other)
	{
		if (current != null && current.triggerEnter != null)
		{
			current.triggerEnter(other);
		}
	}

	private StateMethods GetStateMethods(Enum state)
	{
		StateMethods methods;
		if (!stateMethods.TryGetValue(state, out methods))
		{
			string name = state.ToString();
			methods = new StateMethods();
			methods.enter = Bind<Func<IEnumerator>>(name + "_EnterState");
			methods.exit = Bind<Func<IEnumerator>>(name + "_ExitState");
			methods.update = Bind<Action>(name + "_Update");
			methods.triggerEnter = Bind<Action<Collider>>(name + "_OnTriggerEnter");
			stateMethods[state] = methods;
		}
		return methods;
	}

	private T Bind<T>(string methodName) where T : class
	{
		MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		return method == null ? null : Delegate.CreateDelegate(typeof(T), this, method) as T;
	}
}
