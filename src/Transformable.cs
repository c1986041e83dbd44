/*
 * Lets a GameObject switch between named forms, each choosing which of its Behaviour components
 * stay enabled, a sprite, a world position and rotation, a name and an optional trigger and
 * collider pair. Forms come from the serialized list, indexed by key in Start, or are added later
 * through AddForm. Requests arrive as direct calls or through the Transform and TransformDelayed
 * events registered while enabled. ChangeForm applies the form, either at once or after a
 * coroutine wait, and then raises OnChangedForm with the new key.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Transformable : MonoBehaviour {

	public const string EVENT_TRANSFORM = "Transform";
	public const string EVENT_TRANSFORM_DELAYED = "TransformDelayed";
	public const string EVENT_FORM_CHANGED = "OnChangedForm";
	
	[Serializable]
	public class Form {
		public string name;
		public string key;
		public Type triggerType;
		public string spriteKey;

		public Vector3 rotation;
		public Vector3 position;

		public List<Behaviour> behaviors = new List<Behaviour>();
	}

	public tk2dSprite sprite;
	public List<Form> formData = new List<Form>();
	public bool transformableOnRemote;

	public Action<string> OnSetForm;
	public Action<string, float> OnSetFormDelayed;

	private Dictionary<string, Form> formDataDictionary = new Dictionary<string, Form>();
	private Form currentForm;
	private Transform myTransform;

	void Awake() {

		myTransform = transform;
		
	}

	void OnEnable() {
		// The bool argument of both events is passed through as networkCall.
		MessagingExtension.AddEventListener<string, bool>(gameObject, EVENT_TRANSFORM, SetForm);
		MessagingExtension.AddEventListener<string, float, bool>(gameObject, EVENT_TRANSFORM_DELAYED, SetFormDelayed);
	}

	void OnDisable() {
		MessagingExtension.RemoveEventListener<string, bool>(gameObject, EVENT_TRANSFORM, SetForm);
		MessagingExtension.RemoveEventListener<string, float, bool>(gameObject, EVENT_TRANSFORM_DELAYED, SetFormDelayed);
	}

	// Use this for initialization
	void Start () {

		foreach (Form formObject in formData) {
			// With duplicate keys, the first form in list order wins; later ones stay in formData
			// but can't be reached by key.
			if (!formDataDictionary.ContainsKey(formObject.key)) {
				formDataDictionary.Add(formObject.key, formObject);
			}
		}
		
	}

	public void AddForm(Form form) 
	{
		// A form whose key is already known is dropped, and both collections stay unchanged.
		if (formDataDictionary.ContainsKey(form.key)) {
			return;
		}
		
		formDataDictionary.Add(form.key, form);
		formData.Add (form);
	}

	public void SetForm(string formKey, bool networkCall = false) {

		if (!formDataDictionary.ContainsKey(formKey)) {
			return;
		}
		//.....................Return if this new form is same as current one................................
		if (currentForm == formDataDictionary[formKey]) {
			return;
		}

		// With transformableOnRemote set, only calls with networkCall true can change the form.
		if (transformableOnRemote && !networkCall) {
			return;
		}
		// A local request is passed to the OnSetForm handler and this call returns without
		// applying it, so only a call with networkCall true reaches the assignment below.
		if (OnSetForm != null && !networkCall) {
			OnSetForm(formKey);
			if(!networkCall)
				return;
		}

		// .........................If no errors, set up the currentForm to be player form.......................
		
		currentForm = formDataDictionary[formKey];

		ChangeForm();
	}

	public void SetFormDelayed(string formKey, float delay, bool networkCall = false) {

		if (!formDataDictionary.ContainsKey(formKey)) {
			return;
		}
		// .....................Return if this new form is same as current one................................
		if (currentForm == formDataDictionary[formKey]) {
			return;
		}
		
		if (transformableOnRemote && !networkCall) {
			return;
		}
		// Same routing as in SetForm, with the delay passed on to the handler.
		if (OnSetFormDelayed != null && !networkCall) {
			OnSetFormDelayed(formKey, delay);
			if(!networkCall)
				return;
		}
		// .........................If no errors, set up the currentForm to be player form.......................
		
		currentForm = formDataDictionary[formKey];

		// currentForm is set before the wait, so a second request for the same key returns early
		// even though the visible change comes only after delay seconds.
		StartCoroutine(DelayedTransformation(delay));
	}
	
	private IEnumerator DelayedTransformation(float delay) {
		
		yield return new WaitForSeconds(delay);					
	
		ChangeForm();
		
	}

	private void ChangeForm() {
		
		Behaviour[] behaviors = this.GetComponents<Behaviour>();
		
		// Every Behaviour not listed in the form is disabled, except this component, so it keeps
		// listening for later requests.
		foreach (Behaviour behavior in behaviors) {
			if (currentForm.behaviors.Contains(behavior)) {
				behavior.enabled = true;
			} else if (behavior != this) {
				behavior.enabled = false;
			} 
		}
		
		// An empty spriteKey leaves the current sprite in place.
		if (sprite != null && !String.IsNullOrEmpty(currentForm.spriteKey)) {
			sprite.SetSprite(currentForm.spriteKey);
		}
		// The stored position and rotation are applied in world space.
		myTransform.position = currentForm.position;
		myTransform.rotation = Quaternion.Euler(currentForm.rotation);
		gameObject.name = currentForm.name;
		
		// A null triggerType leaves triggers and colliders untouched. Otherwise all of them are
		// turned off and only the pair matching the type is turned back on; for any other type,
		// all stay off.
		if (currentForm.triggerType != null) {
			// turn off all triggers
			Trigger[] t = gameObject.GetComponents<Trigger>();
			if (t != null) {
				foreach (Trigger obj in t) {
					obj.enabled = false;
				}
			}
			Collider[] cols = gameObject.GetComponents<Collider>();
			if (cols != null) {
				foreach (Collider coll in cols) {
					coll.enabled = false;
				}
			}
			
			if (currentForm.triggerType == typeof(MeshTrigger)) {
				MeshTrigger trigger = gameObject.GetComponent<MeshTrigger>();
				trigger.enabled = true;
				
				MeshCollider coll = gameObject.GetComponent<MeshCollider>();
				coll.enabled = true;
			} else if (currentForm.triggerType == typeof(BoxTrigger)) {
				BoxTrigger trigger = gameObject.GetComponent<BoxTrigger>();
				trigger.enabled = true;

				BoxCollider coll = gameObject.GetComponent<BoxCollider>();
				coll.enabled = true;
			} else if (currentForm.triggerType == typeof(SphereTrigger)) {
				SphereTrigger trigger = gameObject.GetComponent<SphereTrigger>();
				trigger.enabled = true;
				
				SphereCollider coll = gameObject.GetComponent<SphereCollider>();
				coll.enabled = true;
			}
			
			
		}

		// The event is raised last, so listeners see the finished state.
		MessagingExtension.RaiseEvent(gameObject, EVENT_FORM_CHANGED, currentForm.key);
	}

		
		
	
}
