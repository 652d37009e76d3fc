using UnityEngine;

/// <summary>
/// GameObject扩展方法类
/// </summary>
public static class GameobjectExpansion
{
	// 获取接口组件的GetComponent
	public static Interface GetInterface<Interface>(this GameObject go) where Interface : class
	{
		return go.GetComponent(typeof(Interface)) as Interface;
	}
	
	//获取抽象类组件的GetComponent
	public static AbstractClass GetAbstractClass<AbstractClass>(this GameObject go) where AbstractClass : class
	{
		return go.GetComponent(typeof(AbstractClass)) as AbstractClass;
	}
	
	//如果要添加的组件已存在.那就返回这个存在的组件;否则去add组件
	public static T AddMissingComponent<T>(this GameObject go) where T : Component
	{
		T result = go.GetComponent<T>();
		if (result == null)
		{
			result = go.AddComponent<T>();
		}
		return result;
	}
	
	public static void RegisterUndo(Object obj, string name)
	{
#if UNITY_EDITOR
		UnityEditor.Undo.RecordObject(obj, name);
		UnityEditor.EditorUtility.SetDirty(obj);
#endif
	}
}
