using UnityEngine;
using MiniJSON;
using System;
using System.Collections;
using System.Collections.Generic;

public static class NativeInterface 
{
	//Native call receiver
	public static void AddNativeCallListener(this UnityEngine.MonoBehaviour mono, string eventName, Callback handler) { Singleton<NativeCallReceiver>.Instance.MessageCenter.AddListener(eventName, handler); }
	public static void RemoveNativeCallListener(this UnityEngine.MonoBehaviour mono, string eventName, Callback handler) { Singleton<NativeCallReceiver>.Instance.MessageCenter.RemoveListener(eventName, handler); }
	public static void AddNativeCallListener<T>(this UnityEngine.MonoBehaviour mono, string eventName, Callback<T> handler) { Singleton<NativeCallReceiver>.Instance.MessageCenter.AddListener(eventName, handler); }
	public static void RemoveNativeCallListener<T>(this UnityEngine.MonoBehaviour mono, string eventName, Callback<T> handler) { Singleton<NativeCallReceiver>.Instance.MessageCenter.RemoveListener(eventName, handler); }
	public static bool IsListeningToNativeCall(this UnityEngine.MonoBehaviour mono, string eventName, Callback handler) { return Singleton<NativeCallReceiver>.Instance.MessageCenter.HasListener(eventName, handler); }
	public static bool IsListeningToNativeCall<T>(this UnityEngine.MonoBehaviour mono, string eventName, Callback<T> handler) { return Singleton<NativeCallReceiver>.Instance.MessageCenter.HasListener(eventName, handler); }
	
	// Native call sender
	public static void CallNativeMethod(this UnityEngine.MonoBehaviour mono, string className, string methodName)
	{
		if ( Application.platform == RuntimePlatform.IPhonePlayer )
		{
			
		}
		else if ( Application.platform == RuntimePlatform.Android )
		{
			AndroidJavaObject jb = new AndroidJavaObject( "com.elvarix.sharedlibraries.kaUnityUtils.UnityBinder" );
		
			IntPtr methodID_receiveMessage = AndroidJNIHelper.GetMethodID( jb.GetRawClass(), "receiveMessage" );
					
			AndroidJavaObject jo1 = new AndroidJavaObject( "java.lang.String", className );
			AndroidJavaObject jo2 = new AndroidJavaObject( "java.lang.String", methodName );
			
			AndroidJNI.CallVoidMethod( jb.GetRawObject(), methodID_receiveMessage, AndroidJNIHelper.CreateJNIArgArray( new object[] { jo1, jo2, null } ) );

			jo1.Dispose();
			jo2.Dispose();
			
			jb.Dispose();			
		}
	}
	
	public static void CallNativeMethod(this UnityEngine.MonoBehaviour mono, string className, string methodName, params object[] args)
	{
		string jsonString = ContructJSONString(args);
		
		if ( Application.platform == RuntimePlatform.IPhonePlayer )
		{
			
		}
		else if ( Application.platform == RuntimePlatform.Android )
		{
			AndroidJavaObject jb = new AndroidJavaObject( "com.elvarix.sharedlibraries.kaUnityUtils.UnityBinder" );
		
			IntPtr methodID_receiveMessage = AndroidJNIHelper.GetMethodID( jb.GetRawClass(), "receiveMessageWithParameter" );
					
			AndroidJavaObject jo1 = new AndroidJavaObject( "java.lang.String", className );
			AndroidJavaObject jo2 = new AndroidJavaObject( "java.lang.String", methodName );
			AndroidJavaObject jo3 = new AndroidJavaObject( "java.lang.String", jsonString );
			
			AndroidJNI.CallVoidMethod( jb.GetRawObject(), methodID_receiveMessage, AndroidJNIHelper.CreateJNIArgArray( new object[] { jo1, jo2, jo3, null } ) );

			jo1.Dispose();
			jo2.Dispose();
			jo3.Dispose();
			
			jb.Dispose();			
		}
	}
	
	public static T CallNativeMethod<T>(this UnityEngine.MonoBehaviour mono, string className, string methodName)
	{		
		if ( Application.platform == RuntimePlatform.IPhonePlayer )
		{
			
		}
		else if ( Application.platform == RuntimePlatform.Android )
		{
			AndroidJavaObject jb = new AndroidJavaObject( "com.elvarix.sharedlibraries.kaUnityUtils.UnityBinder" );
				 
			IntPtr methodID_getMessage = AndroidJNIHelper.GetMethodID( jb.GetRawClass(), "getMessage" );
				 
			AndroidJavaObject jo1 = new AndroidJavaObject( "java.lang.String", className );
			AndroidJavaObject jo2 = new AndroidJavaObject( "java.lang.String", methodName );
			
			 string jsonString = AndroidJNI.CallStringMethod( jb.GetRawObject(), methodID_getMessage, 
				 AndroidJNIHelper.CreateJNIArgArray( new object[] { jo1, jo2, null } ) );
				 

			jo1.Dispose();
			jo2.Dispose();
			
			jb.Dispose();
			
			var dict = Json.Deserialize(jsonString) as Dictionary<string, object>;

			var result  = dict["result"];
			
			T ret = (T)Convert.ChangeType(result, typeof(T));
			
			return ret;
			
		}

		return default(T);
		
	}
	
	public static T CallNativeMethod<T>(this UnityEngine.MonoBehaviour mono, string className, string methodName, params object[] args)
	{
		string jsonString = ContructJSONString(args);
		
		if ( Application.platform == RuntimePlatform.IPhonePlayer )
		{
			
		}
		else if ( Application.platform == RuntimePlatform.Android )
		{
			AndroidJavaObject jb = new AndroidJavaObject( "com.elvarix.sharedlibraries.kaUnityUtils.UnityBinder" );
				 
			IntPtr methodID_getMessage = AndroidJNIHelper.GetMethodID( jb.GetRawClass(), "getMessageWithParameter" );
				 
			AndroidJavaObject jo1 = new AndroidJavaObject( "java.lang.String", className );
			AndroidJavaObject jo2 = new AndroidJavaObject( "java.lang.String", methodName );
			AndroidJavaObject jo3 = new AndroidJavaObject( "java.lang.String", jsonString );
			
			 string jsonString2 = AndroidJNI.CallStringMethod( jb.GetRawObject(), methodID_getMessage, 
				 AndroidJNIHelper.CreateJNIArgArray( new object[] { jo1, jo2, jo3, null } ) );

			jo1.Dispose();
			jo2.Dispose();
			jo3.Dispose();
			
			jb.Dispose();
			
			var dict = Json.Deserialize(jsonString2) as Dictionary<string, object>;

			var result  = dict["result"];
			
			T ret = (T)Convert.ChangeType(result, typeof(T));
			
			return ret;
		}
			
		return default(T);
	}
	
	private static string ContructJSONString(object[] objs)
	{
		System.Collections.ArrayList list = new System.Collections.ArrayList();
		
		foreach (var it in objs)
		{
			list.Add(it);
		}			
				
		return Json.Serialize(list);
	}
	
}

public class NativeCallReceiver : Singleton<NativeCallReceiver>
{
	// Properties
	private MessageCenter messageCenter;
	public MessageCenter MessageCenter
	{
		get
		{
			if (messageCenter == null)
			{
				messageCenter = new MessageCenter();
			}
			return messageCenter;
		}
	}
	
	protected NativeCallReceiver()
	{
	}
		    
	// APIs
	public void ReceiveFromNativeWithParameter(string jsonString)
	{
		#if UNITY_EDITOR
		Debug.Log ("ReceiveFromNativeWithParameter:" + jsonString);
		#endif
		
		Dictionary<string, object> jsonObj = Json.Deserialize(jsonString) as Dictionary<string, object>;
				
		string eventName = jsonObj["eventName"] as string;
		
		object parameter = jsonObj["parameter"];

		Type actual_type = ActualType.GetActualType(parameter);
		
		Dictionary<Type, Action> table = new Dictionary<Type, Action>()
		{
			// result is a string
			{ 	typeof(string),                       
				()=>{var r = parameter as string; MessageCenter.Broadcast<string>(eventName, r, MessageMode.DONT_REQUIRE_LISTENER); } 
			},
			// result is an object
			{ 	typeof(Dictionary<string,object>),                       
					()=>{var r = parameter as Dictionary<string,object>; MessageCenter.Broadcast<Dictionary<string,object>>(eventName, r, MessageMode.DONT_REQUIRE_LISTENER); } 
			},
			// result is an Array
			{ 	typeof(List<int>),                       
				()=>{var r = parameter as List<int>; MessageCenter.Broadcast<List<int>>(eventName, r, MessageMode.DONT_REQUIRE_LISTENER); } 
			},
			{ 	typeof(List<object>),                       
				()=>{var r = parameter as List<object>; MessageCenter.Broadcast<List<object>>(eventName, r, MessageMode.DONT_REQUIRE_LISTENER); } 
			},
			// result is a number
			{ 	typeof(long),                       
				()=>{var r = (long)parameter; MessageCenter.Broadcast<long>(eventName, r, MessageMode.DONT_REQUIRE_LISTENER); } 
			},
			{ 	typeof(double),                       
				()=>{var r = (double)parameter; MessageCenter.Broadcast<double>(eventName, r, MessageMode.DONT_REQUIRE_LISTENER); } 
			},
			// result is a boolean
			{ 	typeof(bool),                       
				()=>{var r = (bool)parameter; MessageCenter.Broadcast<bool>(eventName, r, MessageMode.DONT_REQUIRE_LISTENER); } 
			},
		};
		
		table[actual_type](); // dispatch
	}
	
	private void ReceiveFromNativeNoParameter(string jsonString)
	{
		#if UNITY_EDITOR
		Debug.Log ("ReceiveFromNativeNoParameter:" + jsonString);
		#endif
		
		Dictionary<string, object> jsonObj = Json.Deserialize(jsonString) as Dictionary<string, object>;
				
		string eventName = jsonObj["eventName"] as string;
		
		MessageCenter.Broadcast(eventName, MessageMode.DONT_REQUIRE_LISTENER);
	}
	
	// Use MakeGenericMethod trick to reproduce typeof used in C#. 
	static class ActualType
	{
	   static public Type ConvertToType<T>(T param)
	   {
	       return typeof(T);
	   }

	   static public Type GetActualType(object param)
	   {
	       System.Reflection.MethodInfo method = typeof (ActualType).GetMethod("ConvertToType");
	       System.Reflection.MethodInfo generic = method.MakeGenericMethod(param.GetType());
	       return (Type)generic.Invoke(null, new object[] { param });
	   }
	} 
}
