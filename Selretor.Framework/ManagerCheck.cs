/*
 * Creates objects from type names by reflection, keeps one instance per name, and calls a public
 * method on that instance by name. DealBiz gets the cached instance from GetModel, looks the
 * method up on its runtime type and invokes it with the message content as its single argument.
 * Both methods unwrap nested exceptions so that callers receive the innermost one.
 */
using System;
using System.Collections;
using System.Reflection;

namespace Selretor.Framework
{
	/// <summary>
	/// 以反射的方式动态装载程序的类
	/// </summary>
	public class ManagerCheck
	{
		/// <summary>
		/// 已经装载的类实例哈希表
		/// </summary>
		Hashtable ModelList=new Hashtable();
		/// <summary>
		/// 以反射的方式动态装载程序的类的构造函数
		/// </summary>
		public ManagerCheck()
		{
		}
		/// <summary>
		/// 动态加载类的实例
		/// </summary>
		private object GetModel(string item)
		{
			object ObjModel;
			// The lock covers only the check-and-add on the cache, so two threads asking for a new
			// name still create just one instance; later calls on that shared instance are not
			// serialized here.
			lock(ModelList)
			{
				if(!ModelList.Contains(item))
				{
					try
					{
						// Type.GetType returns null for an unknown name, which makes
						// CreateInstance throw and leads into the catch below.
						Type model=Type.GetType(item);
						ObjModel=Activator.CreateInstance(model);
						ModelList.Add(item,ObjModel);
					}
					catch(Exception e)
					{
						Exception InnerException=e;
						while(InnerException.InnerException!=null)
						{
							InnerException=InnerException.InnerException;
						}
						throw InnerException;
					}
				}
				else
				{
					ObjModel=ModelList[item];
				}
			}
			return ObjModel;
		}
		/// <summary>
		/// 执行类的某方法
		/// </summary>
		public object DealBiz(string item,string method,string MsgContent,string CheckModeFile,string Arg1,string Arg2)
		{
			try
			{
				object o=GetModel(item);
				Type oType=o.GetType();
				MethodInfo methodInfo=oType.GetMethod(method);
				BindingFlags BindFlags = BindingFlags.Instance | BindingFlags.Public;
				object []_objlist = new object[1];
				_objlist[0] = MsgContent;
				// Invoke wraps exceptions thrown by the target method in
				// TargetInvocationException; the loop in the catch strips that wrapper so the
				// method's own exception is rethrown.
				object s=methodInfo.Invoke(o,BindFlags,Type.DefaultBinder,_objlist,null);
				return s;
			}
			catch(Exception e)
			{
				Exception InnerException=e;
				while(InnerException.InnerException!=null)
				{
					InnerException=InnerException.InnerException;
				}
				throw InnerException;
			}
		}
	}
}
